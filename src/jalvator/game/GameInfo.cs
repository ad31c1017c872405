/*
 * Holds the state of the current play: mode, score, round, wave, best chain and boss count. It
 * passes progress on to the award and ranking objects placed in its fields, which must be set
 * before use. init resets the counters and selects the ranking tables by mode. Loading, exit
 * checks and registration drive the local and network rankings together; the remaining helpers
 * reach only one of them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

//////////////////////////////////////////////////////////////////////////////

namespace jalvator.game
{
	public enum GameMode { ANCESTOR = 0, MONOSHOT, STANDARD, INSTRACTION };

	// 得点
	public enum SCORE_PTS { SHOT = 1, HATCH = 100, BONUS = 1000 };

	public class GameInfo
	{
		public const string FILE_TITLE = "CHAIN CRUSHER";

		private const string SAVE_NAME = "ranking.data";

		public const int SCORE_MAX = 999999;
		public const int CHAIN_MAX = 99;
		public const int WAVE_MAX = 999;

		public	PlayerIndex	id;
		public LANGUAGE language;
		public Award award;
		public RankMgrLocal	locrank;
		public RankMgrNet	netrank;

		public GameMode mode;
		public int score;
		public int round;
		public int wave;
		public int chain;
		/// <summary>
		/// Also read by the aiming enemy generator to scale its waves.
		/// </summary>
		public int bscnt;
		public bool secret;

		protected easy.EasyGuide guide;
		protected easy.EasyStorage dev;

		public GameInfo( easy.EasyGuide guide, easy.EasyStorage dev )
		{
			this.guide = guide;
			this.dev = dev;
			// Copies the static language, so AppMain must set it before this object is created.
			language = AppMain.language;
			mode = GameMode.INSTRACTION;
		}

		// ゲーム初期化
		public void init( GameMode m )
		{
			mode = m;
			score = 0;
			round = 0;
			wave = 0;
			chain = 0;
			bscnt = 0;
			secret = false;

			// The mode's enum value serves as the table index in both ranking managers.
			locrank.select( (int)m );
			netrank.select( (int)m );
		}

		//─────────────────────

		// 終了
		public bool isExit()
		{
			bool b = locrank.isExit();
			b |= netrank.isExit();
			return b;
		}

		// スコア
		public void addScore( SCORE_PTS n )
		{
			addScore( (int)n );
		}

		// スコア
		public void addScore( int n )
		{
			score += n;
			if( score > SCORE_MAX ){
				score = SCORE_MAX;
			}
		}

		// 連鎖スコア
		public int addScoreChain( int n )
		{
			// The chain count plus one, squared: a chain of 3 adds 16 points. The method returns
			// that amount even if the score cap absorbed part of it.
			n++;
			n = n * n;
			addScore( n );
			return n;
		}

		// 最大連鎖
		public void setChain( int n )
		{
			// Only a larger value replaces the stored best, which is capped at 99.
			if( chain < n ){
				if( n > CHAIN_MAX ){
					n = CHAIN_MAX;
				};
				chain = n;
			};

			// Tests the stored best on every call, so an unlock happens only while the best is
			// exactly 10, 20 or 30, and it is requested again on each such call.
			switch( chain ){
			case 10:	// チャレンジ該当
				award.unlock( Award.ItemNo.MAXCHAIN1,
								Award.UnlockPos.UC );
				break;
			case 20:	// チャレンジ該当
				award.unlock( Award.ItemNo.MAXCHAIN2,
								Award.UnlockPos.UC );
				break;
			case 30:	// チャレンジ該当
				award.unlock( Award.ItemNo.MAXCHAIN3,
								Award.UnlockPos.UC );
				break;
			}
		}

		// ヒット数
		public void setHit()
		{
			// チャレンジカウントチェック
			if( award.incCount( Award.ItemNo.HIT1, 10000 ) ){
				// Each hit counts toward both targets, and an unlock is requested whenever
				// incCount returns true for 10000 or 100000.
				award.unlock( Award.ItemNo.HIT1,
								Award.UnlockPos.UC );
			}
			if( award.incCount( Award.ItemNo.HIT2, 100000 ) ){
				award.unlock( Award.ItemNo.HIT2,
								Award.UnlockPos.UC );
			}
		}

		// 中ボス倒した
		public void setBoss()
		{
			bscnt ++;
			// Only the second boss of a game in MONOSHOT or STANDARD mode grants this award.
			if( bscnt == 2 ){	// アンロック
				if( mode == GameMode.MONOSHOT ||
					mode == GameMode.STANDARD ){
					award.unlock( Award.ItemNo.BOSS2,
									Award.UnlockPos.UC );
				}
			};

			// チャレンジカウントチェック
			if( award.incCount( Award.ItemNo.BOSS100, 100 ) ){
				award.unlock( Award.ItemNo.BOSS100,
								Award.UnlockPos.UC );
			}
		}

		// Wave
		public void incWave()
		{
			wave += 1;
			if( wave > WAVE_MAX ){
				wave = WAVE_MAX;
			}
		}

		// Round
		public void incRound()
		{
			if( round < 100 ){
				round++;
			}else{
				round = 100;
			}
		}

		// Roundを1桁で返す
		public int getRound()
		{
			// Returns 0 to 6; round 15 gives 1.
			return round % 7;
		}

		//─────────────────────

		// ランキングロード
		public void rankLoad()
		{
			locrank.load();
			netrank.load();
		}

		// ランキングロード中?
		public bool rankIsLoad()
		{
			// True while either ranking is still loading. Once both have finished, an unlocked
			// BGM1 award switches the mode to MONOSHOT on every such call.
			bool b = locrank.isLoad();
			b |= netrank.isLoad();

			if( !b ){
				if( award.checkUnlock( Award.ItemNo.BGM1 ) ){
					mode = GameMode.MONOSHOT;
				}
			}
			return b;
		}

		// ランキング登録
		public int rankRegister()
		{
			SignedInGamer user = guide.getGamer();
			// Without a signed-in gamer nothing is registered and -1 is returned; otherwise both
			// rankings register and the local result is returned.
			if( user == null ){
				return -1;
			}
			int n = locrank.register( user.Gamertag, score, chain, wave );
			netrank.register( user.Gamertag, score, chain, wave );
			return n;
		}

		//─────────────────────

		public void localReset()
		{
			locrank.reset();
		}

		public void localMode( int n )
		{
			locrank.select( n );
		}

		public int localMode()
		{
			return locrank.getMode();
		}

		public RankCellBase.Record localRecord( int n )
		{
			return locrank.getRecord( n );
		}

		public int localHiscore()
		{
			return locrank.getHiscore();
		}

		public int netMode(){
			return netrank.getMode();
		}

		public int netHiscore(){
			return netrank.getHiscore();
		}
	}
}
