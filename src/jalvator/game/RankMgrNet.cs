/*
 * Extends the ranking manager so its three score tables can be exchanged with another player over
 * an XNA network session. Each update() advances a state machine: it searches for a session and
 * joins a random host not tried recently, or else creates a session and waits in a lobby. Once two
 * gamers are in, both sides send their tables as START/RECORD/END packets and read the peer's; the
 * session is then disposed and, on success, received records are merged a few per cycle.
 * Asynchronous create, find and join callbacks share fields with the per-cycle code under
 * lock(this).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;
using jalvator.easy;

namespace jalvator.game
{
	/**
	 * ランキング管理（ネット対応）

	 ! 仕様はタウン設計書を参照のこと
	 * 規約上準拠している

	 * ランキングは「プレイヤー数」「選択機体」「ネットワーク接続の有無」を独立して扱う
	 * ネットワーク接続ありの場合は対応データを全世界から検索し、自身のランキングに統合する

	 * サインアウトされた時点でネットワーク接続は強制的に切断状態に移る（EXIT状態）
	 */
	public class RankMgrNet : RankMgr
	{
		/// <summary>
		/// One-shot timeout over a Stopwatch: setTimeout restarts it, and checkTimeout is true once
		/// the elapsed milliseconds reach the limit; a new Timing has limit 0, so it reports a
		/// timeout at once.
		/// </summary>
		protected class Timing
		{
			System.Diagnostics.Stopwatch timer;

			long time_stop;

			// 外間隔指定
			public Timing()
			{
				timer = System.Diagnostics.Stopwatch.StartNew();
				time_stop = 0;
			}

			// 計測開始(ms)
			public void setTimeout( int ms )
			{
				time_stop = ms;
				timer = System.Diagnostics.Stopwatch.StartNew();
			}

			// タイムアウト確認
			public bool checkTimeout()
			{
				if( time_stop > timer.ElapsedMilliseconds )
				{
					return false;
				}
				timer.Stop();
				return true;
			}
		}

		// ネットワーク通信コマンド（データ送受信に使用、各クライアント→サーバ）
		enum Command
		{
			/// <summary>
			/// Each value is written as the single byte that opens a packet, so the order must
			/// match on both ends.
			/// </summary>
			START,		// 1情報ごとの開始（非ホストが送った時に次点点数を回答する）
			RECORD,		// 1情報（内最大3回送信可能）
			END,		// 送信完了（ホストのみ使用可能、[s4]に送信件数）
			EXIT,		// ホストまで全通信終了の合図
		}

		// 送信状態（コマンド対応）
		enum SendStat
		{
			NONE,
			START,
			SEND,
			END,
			EXIT,
		}

		// 受信状態
		enum RecvStat
		{
			NONE,
			RECV,
			END,
			EXIT,
		}

		// ネットワーク処理（状環管理用、共通→専用→create/search、セッション破棄、疎通解除）
		const int TIME_LOBBY_BASE = 5 * 60 * 1000;	// ロビー時間ベース
		/// <summary>
		/// The lobby waits 300000 ms plus a random 0–99999 ms before giving up.
		/// </summary>
		const int TIME_LOBBY_RND = 100 * 1000;		// ロビー時間最大ランダム
		const int TIME_EXIT = 2 * 1000;				// exit処理時間

		enum NetTask
		{
			NONE,
			SEARCH,
			CREATE,
			LOBBY,
			COMMON,
			CLOSE,
			EXIT,
			REGIST,
		}

		/// <summary>
		/// send_pack_record caps each RECORD packet at this many records; the rest goes out on
		/// later calls while send_count() stays nonzero.
		/// </summary>
		const int PACK_REC_MAX = 20;		// 一通あたりの記録件数（通信回数＝記録数/10）

		/// <summary>
		/// In AUTO mode, send_task skips this many calls after each RECORD packet, and recv_task
		/// skips RECV_WAIT_MAX calls after each one it reads; SELF mode does not wait.
		/// </summary>
		const int SEND_WAIT_MAX = 60;	// 送信待機

		const int RECV_WAIT_MAX = 30;	// 受信待機

		// ホスト側でのセッション登録回数
		const int REG_CNT_S = 10;
		/// <summary>
		/// net_task_regist passes 10 in SELF mode or 2 in AUTO mode to recv_reg on each cycle.
		/// </summary>
		const int REG_CNT_A = 2;

		// 送信
		SendStat send_stat;				// 送信状態
		int send_rank;					// 送信ランキング番号
		RankCellNet send_cell;			// 送信セル
		int send_cnt;					// 送信パケット回数
		int send_wait;					// 送信待ち

		PacketWriter send_writer;
		/// <summary>
		/// Each packet is built in send_writer, sent, and the writer is then rewound for the next
		/// one.
		/// </summary>
		void pack_init()
		{
			send_writer = new PacketWriter();
			recv_reader = new PacketReader();
		}

		/// <summary>
		/// Sending starts at table 0, with a START packet first.
		/// </summary>
		void send_ready()
		{
			send_stat = SendStat.START;
			send_rank = 0;
			send_cell = (RankCellNet)rankdata[0];
			send_cnt = 0;
			send_wait = 0;
		}

		/// <summary>
		/// Called once per cycle in the COMMON state and sends at most one packet per call. It
		/// returns true once END has gone out and on every later call, and false otherwise,
		/// including when an exception is swallowed.
		/// </summary>
		bool send_task( LocalNetworkGamer lg )
		{
			try
			{
				switch( send_stat )
				{
				case SendStat.START:	// 送信開始
					send_pack_start( lg );
					send_stat = SendStat.SEND;
					break;
				case SendStat.SEND:		// データ送信
					if( send_wait > 0 )
					{
						send_wait--;
						break;
					}
					// Walks past tables whose send_count is 0, sends one packet for the first
					// table that has data, and sends END after table 2.
					while( true )
					{
						int n = send_cell.send_count();
						if( n != 0 )
						{
							send_pack_record( lg, n );
							if( net_mode == UPDATEMODE.AUTO )
							{
								send_wait = SEND_WAIT_MAX;
							}
							break;
						}
						send_rank++;
						if( send_rank >= 3 )
						{
							send_pack_end( lg );
							send_stat = SendStat.END;
							return true;
						}
						send_cell = (RankCellNet)rankdata[ send_rank ];
					}
					break;
				case SendStat.END:		// 送信完了（ホストが抜けるのを待つ）
					return true;
				case SendStat.EXIT:
					send_pack_exit( lg );
					break;
				}

				// Reached by every branch that does not return; the writer is rewound so the next
				// packet starts at offset 0.
				send_writer.Flush();
				send_writer.Seek( 0, System.IO.SeekOrigin.Begin );
			}
			catch( Exception )
			{
				// ちょっと茶々入れたら容赦なく落ちるので何かキモイ
				// それはともかく、何か見落としがあるかもしれないので
				// 今はもう準備できてたら生存確認に投げるようにしている
			}
			return false;
		}

		void send_pack_start( LocalNetworkGamer lg )
		{
			send_writer.Write( (byte)Command.START );
			lg.SendData( send_writer, SendDataOptions.ReliableInOrder );
		}

		void send_pack_end( LocalNetworkGamer lg )
		{
			send_writer.Write( (byte)Command.END );
			// The number of RECORD packets actually sent, which the peer compares with its own
			// received count.
			send_writer.Write( send_cnt );
			lg.SendData( send_writer, SendDataOptions.ReliableInOrder );
		}

		void send_pack_exit( LocalNetworkGamer lg )
		{
			send_writer.Write( (byte)Command.EXIT );
			lg.SendData( send_writer, SendDataOptions.ReliableInOrder );
		}

		void send_pack_record( LocalNetworkGamer lg, int n )
		{
			// With n = 25, this packet carries 20 records and send_cnt counts it as one packet.
			if( n > PACK_REC_MAX )
			{
				n = PACK_REC_MAX;	// 通信パケット最大以下に調整
			}
			send_writer.Write( (byte)Command.RECORD );
			// Packet layout: command byte, table index 0–2, record count, then the records written
			// by send_data.
			send_writer.Write( (byte)send_rank );
			send_writer.Write( (byte)n );
			for( ; n > 0; n-- )
			{
				send_cell.send_data( send_writer );
			}
			// Unlike the other commands, RECORD uses Reliable, which does not keep order, so
			// completion is judged by packet count in recv_task and not by END alone.
			lg.SendData( send_writer, SendDataOptions.Reliable );
			send_cnt++;	// 実送信回数
		}

		// 受信
		RecvStat recv_stat = RecvStat.NONE;
		/// <summary>
		/// The number of RECORD packets received, counted even when the table index is out of
		/// range.
		/// </summary>
		int recv_cnt;
		/// <summary>
		/// The peer's send_cnt, taken from its END packet.
		/// </summary>
		int recv_max;
		bool recv_end;
		int recv_wait;

		PacketReader recv_reader;

		void recv_ready()
		{
			recv_stat = RecvStat.NONE;
			recv_cnt = 0;
			recv_max = 0;
			recv_end = false;
			recv_wait = 0;
		}

		/// <summary>
		/// Reads at most one packet per call, and only when data is waiting and no AUTO-mode pause
		/// is pending. A broken stream or a disposed session moves to EXIT. recv_end becomes true
		/// once END has arrived and recv_cnt has reached its count: if END says 3 and recv_cnt is
		/// 2, it waits for one more RECORD.
		/// </summary>
		void recv_task( LocalNetworkGamer lg )
		{
			if( !lg.IsDataAvailable )
			{
				return;
			}
			if( recv_wait > 0 )
			{
				recv_wait--;
				return;
			}

			NetworkGamer sender;

			try
			{
				lg.ReceiveData( recv_reader, out sender );
				if( String.Compare( lg.Gamertag, sender.Gamertag ) == 0 )
				{
					// 自分の通信は受けない（ここに飛んだ場合ReceiveDataの戻り値は保障されない）
					return;
				}

				switch( (Command)recv_reader.ReadByte() )
				{
				case Command.START:		// 受信開始
					recv_stat = RecvStat.RECV;
					break;
				case Command.END:		// 受信完了（最後に送った件数を回答）
					recv_stat = RecvStat.END;
					recv_max = recv_reader.ReadInt32();
					break;
				case Command.RECORD:	// 情報（最大件数は受信側でカウントする）
					int rank = recv_reader.ReadByte();
					// An index outside 0–2 reads no records, but the packet still counts toward
					// recv_cnt.
					if( rank >= 0 && rank < 3 )
					{
						// The count byte is read once, and each iteration reads one record into
						// that table.
						for( byte n = recv_reader.ReadByte() ; n > 0 ; n-- )
						{
							((RankCellNet)rankdata[ rank ]).recv_data( recv_reader );
						}
						if( net_mode == UPDATEMODE.AUTO )
						{
							recv_wait = RECV_WAIT_MAX;
						}
					}
					recv_cnt++;
					break;
				case Command.EXIT:		// 全通信終了
					recv_stat = RecvStat.EXIT;
					break;
				}
			}
			catch( System.IO.IOException )
			{
				// 通信が壊れてまともに受け取れない
				recv_stat = RecvStat.EXIT;
			}
			catch( ObjectDisposedException )
			{
				// 実行中（分配スレッド実行時）に切断時、戻り値が不正
				// もあるしIsDataAvailableの挙動も不正（当たった時falseを返すのが正しいようだ）
				// だから戻って勝手に受信エラー終了させる
				recv_stat = RecvStat.EXIT;
			}

			// 受信完了とパケット受信完了数が一致したらtrue
			if( recv_stat == RecvStat.END && recv_max <= recv_cnt )
			{
				recv_end = true;
			}
		}

		// ネットワーク処理
		NetworkSession session;					// セッション
		AvailableNetworkSessionCollection src_availables;	// 再生可能セッション（サーチ時）
		/// <summary>
		/// Gamertags of hosts already joined. A host is skipped while it is in the set, and the set
		/// is cleared when a search finds nothing or when every listed host is already in it.
		/// </summary>
		HashSet<string> src_hosts;				// 接触済みのホスト達
		List<AvailableNetworkSession> src_table;			// サーチ入力候補表
		bool src_join_err;						// セッションに入る時にエラーが発生した

		// セッションツリー
		NetworkSessionProperties ses_properties;// セッション参加条件
		NetworkSessionType ses_type;
		int ses_gamer_local;
		int ses_gamer_max;
		int ses_gamer_slot;
		IAsyncResult ar_create;				// セッション作る時の非同期オブジェクト
		IAsyncResult ar_search;				// セッションサーチ時の非同期オブジェクト
		IAsyncResult ar_join;				// セッションに参加する時の非同期オブジェクト

		/// <summary>
		/// Search and create use the same filter: ComMode set to AllRanking, one local gamer and at
		/// most two gamers.
		/// </summary>
		void session_init()
		{
			session = null;
			src_availables = null;
			src_hosts = new HashSet<string>();
			src_table = new List<AvailableNetworkSession>();

			ses_properties = new NetworkSessionProperties();
			ses_properties[ (int)SessionProperty.ComMode ] = (int)ComMode.AllRanking;
			ses_type = NetworkSessionType.SystemLink;
			ses_gamer_local = 1;
			ses_gamer_max = 2;
			ses_gamer_slot = 0;
		}

		/// <summary>
		/// Fails when guide returns no gamer; otherwise chooses PlayerMatch for a gamer signed in
		/// to Live and SystemLink for any other.
		/// </summary>
		bool session_setup()
		{
			// SystemLinkにて1人目をサーチする場合に、Live接続チェックする仕様とする
			// （ついでにgamerとして一人選らんどく）
			SignedInGamer gamer = guide.getGamer();
			if( gamer == null )
			{
				return false;
			}
			if( gamer.IsSignedInToLive )
			{
				ses_type = NetworkSessionType.PlayerMatch;
			}
			else
			{
				ses_type = NetworkSessionType.SystemLink;
			}

			session = null;
			return true;
		}

		void session_create()
		{
			lock( this )	// コールバックの解除が代入より先にならないように
			{
				ar_create = NetworkSession.BeginCreate( ses_type, ses_gamer_local,
							ses_gamer_max, ses_gamer_slot, ses_properties, session_created, null );
			}
		}

		/// <summary>
		/// Callback for BeginCreate. On failure session stays null, which net_task_create turns
		/// into NOCON.
		/// </summary>
		void session_created( IAsyncResult ar )
		{
			try
			{
				session = NetworkSession.EndCreate( ar );
			}
			catch( NetworkException )
			{
				// 失敗
			}
			catch( Exception )
			{
				// 失敗
			}
			finally
			{
				lock( this )
				{
					ar_create = null;
				}
			}
		}

		void session_find()
		{
			// サーチする（結果が帰ってきたら「sessions_found」へ）

			src_join_err = false;
			lock( this )
			{
				ar_search = NetworkSession.BeginFind( ses_type, ses_gamer_local, ses_properties, sessions_found, null );
			}
		}

		/// <summary>
		/// Callback for BeginFind. With no results it clears src_hosts; otherwise, unless a stop
		/// was requested, it begins a join. ar_join is set before ar_search is cleared in finally,
		/// so net_task_search keeps waiting for the join; if no join begins, session stays null and
		/// the search state creates a session instead.
		/// </summary>
		void sessions_found( IAsyncResult ar )
		{
			try
			{
				src_availables = NetworkSession.EndFind( ar );

				if( src_availables.Count == 0 )
				{
					// サーバが見つからない時は生存対象を初期化
					src_hosts.Clear();
				}
				else if( !req_stop )
				{
					// キャンセルでなければ１人参加に入る（LastJoinedSlotTimeで判断でもいいかもしれない）
					sessions_found_join();
				}

				src_availables.Dispose();
			}
			catch( Exception )
			{
			}
			finally
			{
				src_availables = null;
				lock( this )
				{
					ar_search = null;
				}
			}
		}

		void sessions_found_join()
		{
			try
			{
				// Rebuilds the candidate list on each pass; if every candidate's host is already
				// in src_hosts, the set is cleared and the next pass can pick any of them.
				while( sessions_found_list() )
				{
					while( src_table.Count > 0 )
					{
						// サーバはランダムに採る
						int i = rand.Next( src_table.Count );
						AvailableNetworkSession a = src_table[ i ];
						src_table.RemoveAt( i );

						// 生存時間で直近に接触したホストは避ける
						if( src_hosts.Add( a.HostGamertag ) )
						{
							lock( this )
							{
								ar_join = NetworkSession.BeginJoin( a, session_connected, null );
							}
							return;
						}
					}

					// 接触セッションが全滅した場合ここに飛ぶ
					// 時間が経過して新規参加したセッションには参加する
					src_hosts.Clear();
				}
			}
			catch( Exception )
			{
			}
		}

		// 接続可能判定
		bool sessions_found_list()
		{
			// サーチでヒットしたセッションの選別
			// ローカルゲーマーを受け入れるスロット数がない場合は無視
			// なおonWaitSlotから回復した場合でプレイヤーの1人が残ってる場合は
			// コントローラ挿してあるスロット数だけOpenPublicGamerSlotsがだぶつくので
			// コントローラ挿してある数もチェックすべき
			src_table.Clear();
			foreach( AvailableNetworkSession a in src_availables )
			{
				// Keeps sessions with enough open public slots for ses_gamer_local or for every
				// signed-in gamer.
				if( a.OpenPublicGamerSlots >= ses_gamer_local ||
					a.OpenPublicGamerSlots >= SignedInGamer.SignedInGamers.Count )
				{
					// 意識調査したところ3秒の生存は超残念だと思うと(x801076D)
					// 今や正規のXBOX対戦ですらロストするらしいのでかなり妥当に思われる
					// http://msdn.microsoft.com/ja-jp/library/bb200104(v=XNAGameStudio.31).aspx
					src_table.Add( a );
				}
			}
			return ( src_table.Count != 0 );
		}

		/// <summary>
		/// Callback for BeginJoin. On failure it sets src_join_err, so net_task_search ends with
		/// ERROR.
		/// </summary>
		void session_connected( IAsyncResult ar )
		{
			try
			{
				session = NetworkSession.EndJoin( ar );
			}
			catch( Exception )
			{
				// つながったとおもったらだめだった
				src_join_err = true;
				session = null;
			}
			finally
			{
				lock( this )
				{
					ar_join = null;
				}
			}
		}



		// パブリック
		public enum RESULT
		{
			BUSY,		// 忙しくてok,noconでない
			OK,			// 交換終了
			NOCON,		// 接続できなかった
			ERROR,		// 途中で通信エラー終了した
			STOP,		// 外部リクエストで強制停止した
		}

		public enum STATUS
		{
			NONE,
			BUSY,
			WAIT,
		}

		public enum UPDATEMODE
		{
			SELF,
			AUTO,
		}

		private enum RankMode
		{
			Ancestor,
			Monoshot,
			Standard,
		}

		private enum ComMode
		{
			None,
			AllRankingTest,
			AllRanking
		}

		private enum SessionProperty
		{
			ComMode,
			RankMode,
		}



		// Public:

		public EasyGuide guide = null;

		public AppDebug debug = null;

		const string FILE_ANCESTOR = "ranknetwa.data";
		const string FILE_MONOSHOT = "ranknetwm.data";
		const string FILE_STANDARD = "ranknetws.data";

		const string DATA_ANCESTOR = "NetRankingAncs";
		const string DATA_MONOSHOT = "NetRankingMono";
		const string DATA_STANDARD = "NetRankingStan";

		NetTask ntask = NetTask.NONE;
		bool req_stop = false;
		Timing time_watch = null;

		Random rand = null;
		int rank_cnt = 0;	// ホストからクライアントへのデータ回答件数（パケット件数と異なる）

		// ランキング参照
		bool auto_update = false;
		bool req_restart = false;
		/// <summary>
		/// AUTO makes netCheck always report OK, lets net_task_none start new exchanges while
		/// auto_update is set, and adds the send and receive pauses.
		/// </summary>
		public UPDATEMODE net_mode;

		public RankMgrNet( EasyStorage dev )
		{
			rankdata[ ANCESTOR ] = new RankCellNet( dev, FILE_ANCESTOR, DATA_ANCESTOR );
			rankdata[ MONOSHOT ] = new RankCellNet( dev, FILE_MONOSHOT, DATA_MONOSHOT );
			rankdata[ STANDARD ] = new RankCellNet( dev, FILE_STANDARD, DATA_STANDARD );
			net_init();
		}

		public override void update()
		{
			net_task();

			foreach( RankCellBase cell in rankdata )
			{
				cell.update();
			}
		}

		// 点数登録
		public override int register( String name, int score, int chain, int wave )
		{
			// A nonnegative result from the current table sets req_restart; a host waiting in the
			// lobby then closes it with NOCON.
			int ret = rankdata[ mode ].register( name, score, chain, wave );
			if( ret >= 0 )
			{
				// ランキング更新を依頼する（次のタイミングで開始するのは無理かもしれない）
				netRequest();
			}
			return ret;
		}

		public RankCellNet getCell()
		{
			return (RankCellNet)rankdata[ mode ];
		}

		// ネット
		public RESULT result = RESULT.OK;

		/// <summary>
		/// Resets the state machine to NONE with result OK, creates fresh session fields and packet
		/// buffers, and hooks the sign-in events.
		/// </summary>
		public void net_init()
		{
			time_watch = new Timing();
			rand = new Random();

			auto_update = false;
			req_restart = false;

			session_init();
			pack_init();

			SignedInGamer.SignedIn += signedIn;
			SignedInGamer.SignedOut += signedOut;

			ntask = NetTask.NONE;
			req_stop = false;
			result = RESULT.OK;
		}

		public void autoStart()
		{
			if( net_mode == UPDATEMODE.AUTO )
			{
				auto_update = true;
			}
		}

		public void autoEnd()
		{
			auto_update = false;
			netStop();
		}

		/// <summary>
		/// Runs only from NONE and only when session_setup finds a gamer. It resets every table's
		/// network state and both send and receive progress, starts the asynchronous find, and
		/// enters SEARCH with result BUSY.
		/// </summary>
		public bool netStart()
		{
			if( ntask != NetTask.NONE )
			{
				return false;
			}
			if( !session_setup() )
			{
				return false;
			}

			foreach( RankCellBase c in rankdata )
			{
				RankCellNet cell = (RankCellNet)c;
				cell.net_init();
			}
			send_ready();
			recv_ready();

			req_restart = false;
			req_stop = false;

			// セッションを見つける
			session_find();

			result = RESULT.BUSY;
			ntask = NetTask.SEARCH;

			return true;
		}

		public void netRequest()
		{
			req_restart = true;
		}

		/// <summary>
		/// net_dispose sets req_stop and ERROR only while a task runs; result is then replaced with
		/// STOP, which each state passes on to set_exit.
		/// </summary>
		public void netStop()
		{
			net_dispose();
			result = RESULT.STOP;
		}

		/// <summary>
		/// In AUTO mode this is always OK; in SELF mode it is BUSY while any task runs, then the
		/// last result.
		/// </summary>
		public RESULT netCheck()
		{
			if( net_mode == UPDATEMODE.AUTO )
			{
				return RESULT.OK;
			}

			if( ntask != NetTask.NONE )
			{
				return RESULT.BUSY;
			}

			return result;
		}

		/// <summary>
		/// session.Update runs every cycle before the state step, including in EXIT before the
		/// session is disposed.
		/// </summary>
		void net_task()
		{
			if( session != null )
			{
				// アップデートしないと切断できない（NetworkSessionEndedException返ってくる）
				session.Update();
			}

			switch( ntask )
			{
			default:
				return;
			case NetTask.NONE:
				net_task_none();
				return;
			case NetTask.SEARCH:
				net_task_search();
				return;
			case NetTask.CREATE:
				net_task_create();
				return;
			case NetTask.LOBBY:
				net_task_lobby();
				return;
			case NetTask.COMMON:
				net_task_common();
				return;
			case NetTask.CLOSE:
				net_task_close();
				return;
			case NetTask.EXIT:
				net_task_exit();
				return;
			case NetTask.REGIST:
				net_task_regist();
				return;
			}
		}

		void net_task_none()
		{
			// ネット通信サーチ中ではない
			if( net_mode == UPDATEMODE.AUTO && AppMain.appType == SYSAPPTYPE.FULL && auto_update )
			{
				// ランキング更新ネット通信を起こす
				netStart();
			}
		}

		/// <summary>
		/// Checked in order: pending callbacks, a stop request, a join error, no session (create
		/// one and host), and otherwise a joined session, which goes straight to COMMON.
		/// </summary>
		void net_task_search()
		{
			if( ar_search != null || ar_join != null )
			{
				// コールバック待ち
				return;
			}

			if( req_stop )
			{
				// ネット通信リクエスト停止
				set_exit( result );
				return;
			}

			if( src_join_err )
			{
				// 接続失敗
				set_exit( RESULT.ERROR );
				return;
			}

			if( session == null )
			{
				// ネット通信サーチ中、サーチ失敗で自分でホストになる
				session_create();
				ntask = NetTask.CREATE;
				return;
			}

			// ネット通信サーチ中、サーチ失敗ではない
			ntask = NetTask.COMMON;
		}

		void net_task_create()
		{
			// ネット通信サーチ中、自分でホスト動作中
			if( ar_create != null )
			{
				// コールバック待ち
				return;
			}

			if( req_stop )
			{
				// ネット通信リクエスト停止
				set_exit( result );
				return;
			}

			if( session == null )
			{
				// ネット通信サーチ中、作成失敗（出た瞬間の記録）
				set_exit( RESULT.NOCON );
				return;
			}

			// ネット通信サーチ中、作成成功
			session.GamerJoined += gamerJoin;
			session.GamerLeft += gamerLeft;
			// For example, a random value of 30000 sets a lobby timeout of 330000 ms.
			time_watch.setTimeout( TIME_LOBBY_BASE + rand.Next( TIME_LOBBY_RND ) );
			ntask = NetTask.LOBBY;
		}

		void net_task_lobby()
		{
			// ネット通信サーチ中、作成後ロビー待ち
			if( req_stop )
			{
				// ネット通信リクエスト停止
				set_exit( result );
				return;
			}

			// The host starts exchanging once a second gamer is present.
			if( session.AllGamers.Count > 1 )
			{
				// プレイヤー数が2以上
				session.StartGame();
				ntask = NetTask.COMMON;
				return;
			}
			if( time_watch.checkTimeout() )
			{
				// タイムオーバーだすぐ閉じろ
				set_exit( RESULT.NOCON );
				return;
			}
			if( req_restart )
			{
				// ロビー閉じてくれ（1/2 リモート閉鎖）
				set_exit( RESULT.NOCON );
				return;
			}
		}

		/// <summary>
		/// Each cycle receives first and then sends. When the host's END is out and its receipt is
		/// complete, it sends EXIT and moves to CLOSE, where gamerLeft reports OK once the peer
		/// leaves. A client with the same conditions also waits for the host's EXIT before
		/// finishing with OK.
		/// </summary>
		void net_task_common()
		{
			// ネット通信サーチ中、送受信中
			if( req_stop )
			{
				// ネット通信リクエスト停止
				set_exit( result );
				return;
			}
			if( session.LocalGamers.Count == 0 )
			{
				// ローカルゲーマーがいない
				set_exit( RESULT.ERROR );
				return;
			}

			LocalNetworkGamer lg = session.LocalGamers[ 0 ];	// 自分

			recv_task( lg );

			// 参照リクエスト分はのぞく（信頼性の問題？）
			bool end = send_task( lg );
			if( end && recv_end )
			{
				// 全通信終了
				if( session.IsHost )
				{
					// ホスト
					send_stat = SendStat.EXIT;
					send_task( lg );	// 送信する
					ntask = NetTask.CLOSE;
				}
				else if( recv_stat == RecvStat.EXIT )
				{
					// 子
					set_exit( RESULT.OK );
				}
			}
		}

		void net_task_close()
		{
			if( req_stop )
			{
				// ネット通信リクエスト停止
				set_exit( result );
			}
		}

		/// <summary>
		/// Records the outcome and gives the EXIT state 2000 ms before it finishes.
		/// </summary>
		void set_exit( RESULT r )
		{
			result = r;
			ntask = NetTask.EXIT;
			time_watch.setTimeout( TIME_EXIT );
		}

		/// <summary>
		/// Disposes the session on the first cycle, then, after the timeout, moves to REGIST on OK.
		/// An ERROR after receipt had completed is turned into OK and also merged; any other result
		/// returns to NONE without merging.
		/// </summary>
		void net_task_exit()
		{
			if( session != null )
			{
				session.Dispose();
				session = null;
			}
			if( time_watch.checkTimeout() )
			{
				// ネット通信遅延終了（ハンドル壊す処理が戻ってくるのに時間がかかるので）
				req_stop = false;

				// ネット通信エラー終了した（False返ってくる処理だと思うのでまあいい）
				if( result == RESULT.OK )
				{
					// データ参照
					rank_cnt = 0;
					ntask = NetTask.REGIST;
					return;
				}
				if( result == RESULT.ERROR && recv_end )
				{
					// 受信数に達してちょっと足りないだけ正常扱い
					result = RESULT.OK;
					rank_cnt = 0;
					ntask = NetTask.REGIST;
					return;
				}

				// データ参照せずに終了
				ntask = NetTask.NONE;
			}
		}

		/// <summary>
		/// Merges received data into table rank_cnt with a per-cycle count, moves to the next table
		/// when recv_reg returns true, and returns to NONE after table 2.
		/// </summary>
		void net_task_regist()
		{
			int cnt = net_mode == UPDATEMODE.AUTO ? REG_CNT_A : REG_CNT_S;
			if( ((RankCellNet)rankdata[ rank_cnt ]).recv_reg( cnt ) )
			{
				rank_cnt++;
				if( rank_cnt >= 3 )
				{
					ntask = NetTask.NONE;
				}
			}
		}

		/// <summary>
		/// Has no effect in NONE; otherwise it sets a stop request that the current state turns
		/// into set_exit, with result ERROR unless the caller overwrites it.
		/// </summary>
		void net_dispose()
		{
			if( ntask == NetTask.NONE )
			{
				return;
			}
			req_stop = true;
			result = RESULT.ERROR;
		}

		// ここから出たタイミングで自分のsessionは無効になってる可能性がある（Recv確認中にきたらハンドルが無効に飛ばされることがあるっぽい）
		void signedIn( object sender, SignedInEventArgs e )
		{
			// ログイン
		}

		/// <summary>
		/// Stops networking only when no signed-in gamer remains.
		/// </summary>
		void signedOut( object sender, SignedOutEventArgs e )
		{
			// ログアウト
			if( SignedInGamer.SignedInGamers.Count == 0 )
			{
				// 切断操作（プレイヤーを全員切り離す）
				net_dispose();
			}
		}

		void gamerJoin( object sender, GamerJoinedEventArgs e )
		{
			// 同期ゲーマーが参加（私は始めに参加する側なのであまり行儀のいいことしない）
		}

		/// <summary>
		/// In CLOSE, a peer leaving is the normal end; in any other state it requests a stop.
		/// </summary>
		void gamerLeft( object sender, GamerLeftEventArgs e )
		{
			// 同期ゲーマーが退室
			if( ntask == NetTask.CLOSE )
			{
				// 閉鎖通信でホストの退室で正常終了
				set_exit( RESULT.OK );
				return;
			}
			net_dispose();
		}
	}
}
