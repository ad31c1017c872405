/*
 * Runs a scripted boss encounter. The boss enters from the right, carries out a per-round list of
 * move, wait, hatch-attack and enemy-spawn actions, and then either leaves or explodes. Each
 * frame, update() first lets action() read script steps until one blocks. It then runs the current
 * TASK handler, which sets act_read back to true once a move arrives, a wait expires or the active
 * hatch finishes. Only after that are the body, light, blur, core and both hatches updated at the
 * boss centre. The round given to reset() must be set before apper(), because apper() uses it to
 * pick the speed and the pattern.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using jalvator.easy;

namespace jalvator.game {
	/// <summary>
	/// Direction of the current movement; NONE makes exec_move do nothing, and the value is also
	/// passed to the blur each frame.
	/// </summary>
	public enum BOSS_DIR { NONE, LEFT, RIGHT, UP, DOWN };

	public class EnemyBoss {
		/// <summary>
		/// Serves both as the x where the boss enters and as the x past which a leaving or
		/// exploding boss is removed (task set to NONE).
		/// </summary>
		protected const double POS_APPER_X = 1472.0;
		protected const double POS_X_L     = 280.0;
		protected const double POS_X_M     = 640.0;
		protected const double POS_X_R     = 1064.0;
		protected const double POS_Y_T     = 160.0;
		protected const double POS_Y_M     = 360.0;
		protected const double POS_Y_B     = 624.0;
		public const double CHECK_X        = 184.0;
		public const double CHECK_Y        =  64.0;
		/// <summary>
		/// Half-width and half-height of the box used both for hits on the boss and for touching
		/// the player; the box is 424 by 184 around the centre.
		/// </summary>
		private const double CHECK_PX      = 212.0;
		private const double CHECK_PY      =  92.0;
		protected const double CHECK_SX    = 212.0;
		protected const double CHECK_SY    =  92.0;
		protected const double POS_STOP_X  = 1064.0;
		protected const float SPEED_MOVE   = 4.0f;
		protected const float SPEED_MAX    = 6.0f;
		protected const float SPEED_EXPL   = 2.0f;
		protected const double EXPL_AREA_R = 1296.0;
		protected const double EXPL_RND_X  = 19.0;
		protected const double EXPL_RND_Y  =  6.0;
		/// <summary>
		/// Passed as the type argument of gen.start by the ENEMY action.
		/// </summary>
		public enum ENETYPE {
			RUSH,	// 直線低速
			REF,	// 直線反射
			STR,	// 直線高速
			VTEX,	// 反射ビームのみ
			HEAD,	// ヘッドアーマー
			AIM,	// 狙い・低速
			SIN,	// 直線高速ビームのみ
			APPR	// 対面高速
		}
		protected enum COREACT {
			LEFT,
			RIGHT,
			AROUND
		}
		protected enum ACTPOSX {
			LEFT,
			MID,
			RIGHT
		}
		protected enum ACTPOSY {
			TOP,
			MID,
			BTM
		}
		/// <summary>
		/// Per-frame state handled in update; NONE means the boss is absent, and nothing is drawn
		/// or updated for it.
		/// </summary>
		protected enum TASK {
			NONE,
			APPER,
			WAIT,
			STANDBY,
			MOVE,
			LEAVE,
			EXPL
		}
		/// <summary>
		/// Script opcodes. A handler returning true lets action() read the next step in the same
		/// frame; one returning false blocks until an exec_ method sets act_read again.
		/// </summary>
		protected enum ACTASK {
			CSET,
			APPER,		// (ACTPOSY:Y)
			WAIT,		// (time:ミリ秒)
			STBY,		// ハッチ攻撃終了待ち
			LEFT,		// (0:ACTPOSX:LEFT, 1:ACTPOSX:MID, 2:ACTPOSX:RIGHT)  (dX)
			RIGHT,		// (0:ACTPOSX:LEFT, 1:ACTPOSX:MID, 2:ACTPOSX:RIGHT)  (dX)
			UP,			// (0:ACTPOSY:TOP, 1:ACTPOSY:MID, 2:ACTPOSY:BTM) (dY)
			DOWN,		// (0:ACTPOSY:TOP, 1:ACTPOSY:MID, 2:ACTPOSY:BTM) (dY)
			CORE,		// （0:COREACT:LEFT, 1:COREACT:RIGHT, 2:COREACT:AROUND）
			HATCH,		// (ハッチ No:0-1, 攻撃タイプ, max)
			HATCH_R,	// (ハッチ No:0-1, 攻撃タイプ, max +round)
			ENEMY,		// (ENETYPE, ACTPOSY, Y位置補正)
			SPEEDUP,	// 移動スピード2倍
			RELEASE,	// ハッチを閉じる
			END
		}
		/// <summary>
		/// One script step: an opcode plus up to three integer parameters, with unused ones left at
		/// zero.
		/// </summary>
		protected struct Action {
			public ACTASK task;
			public int prm1;
			public int prm2;
			public int prm3;

			public Action(ACTASK t) {
				task = t;
				prm1 = 0;
				prm2 = 0;
				prm3 = 0;
			}
			public Action(ACTASK t, int p1) {
				task = t;
				prm1 = p1;
				prm2 = 0;
				prm3 = 0;
			}
			public Action(ACTASK t, int p1, int p2) {
				task = t;
				prm1 = p1;
				prm2 = p2;
				prm3 = 0;
			}
			public Action(ACTASK t, int p1, int p2, int p3) {
				task = t;
				prm1 = p1;
				prm2 = p2;
				prm3 = p3;
			}
		}
		//--------------------------------------------------------
		// IN
		//--------------------------------------------------------
		// 出撃
		private Action[][] actData = new Action[][]{
			// THE 1ST. TRAIL
			new Action[]{
				new Action(ACTASK.APPER, (int)ACTPOSY.MID),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 0, 0, 4),		// No.0
				new Action(ACTASK.STBY),
				new Action(ACTASK.CORE, (int)COREACT.LEFT),
				new Action(ACTASK.UP, (int)ACTPOSY.TOP),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 1, 0, 4),		// No.1
				new Action(ACTASK.STBY),
				new Action(ACTASK.LEFT, (int)ACTPOSX.MID),
				new Action(ACTASK.DOWN, (int)ACTPOSY.MID),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.CORE, (int)COREACT.RIGHT),
				new Action(ACTASK.HATCH, 1, 0, 4),		// No.1
				new Action(ACTASK.STBY),
				new Action(ACTASK.DOWN, (int)ACTPOSY.BTM),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.RIGHT, (int)ACTPOSX.RIGHT),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.CORE, (int)COREACT.LEFT),
				new Action(ACTASK.HATCH, 0, 0, 4),		// No.0
				new Action(ACTASK.STBY),
				// 敵出現
				new Action(ACTASK.ENEMY, (int)ENETYPE.STR, (int)ACTPOSY.TOP, 0),
				new Action(ACTASK.WAIT, 200),
				new Action(ACTASK.ENEMY, (int)ENETYPE.STR, (int)ACTPOSY.TOP, 64),
				new Action(ACTASK.WAIT, 200),
				new Action(ACTASK.ENEMY, (int)ENETYPE.STR, (int)ACTPOSY.TOP, 128),
				new Action(ACTASK.WAIT, 2000),
				new Action(ACTASK.END)
			},
			// THE 2ND. TRAIL
			new Action[]{
				new Action(ACTASK.APPER, (int)ACTPOSY.MID),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.CORE, (int)COREACT.AROUND),
				new Action(ACTASK.HATCH, 0, 0, 1),		// No.0
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 100),
				new Action(ACTASK.HATCH, 1, 1, 1),		// No.1
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 100),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.DOWN, (int)ACTPOSY.BTM),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 0, 0, 2),		// No.0
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 100),
				new Action(ACTASK.HATCH, 1, 1, 2),		// No.1
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 100),
				new Action(ACTASK.HATCH, 0, 0, 2),		// No.0
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 100),
				new Action(ACTASK.HATCH, 1, 1, 2),		// No.1
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.UP, (int)ACTPOSY.MID),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.LEFT, (int)ACTPOSX.LEFT),
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.HATCH, 1, 1, 12),		// No.1
				new Action(ACTASK.WAIT, 700),
				new Action(ACTASK.RIGHT, (int)ACTPOSX.RIGHT),
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.UP, (int)ACTPOSY.TOP),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 0, 0, 5),		// No.0
				new Action(ACTASK.STBY),
				new Action(ACTASK.HATCH, 1, 1, 5),		// No.1
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.END)
			},
			// THE 3RD. TRAIL
			new Action[]{
				new Action(ACTASK.APPER, (int)ACTPOSY.BTM),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 0, 0, 6),		// No.0
				new Action(ACTASK.UP, (int)ACTPOSY.TOP),
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 1, 0, 6),		// No.1
				new Action(ACTASK.LEFT, (int)ACTPOSX.MID),
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.DOWN, (int)ACTPOSY.BTM),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 1, 0, 6),		// No.1
				new Action(ACTASK.RIGHT, (int)ACTPOSX.MID),
				new Action(ACTASK.STBY),
				new Action(ACTASK.END)
			},
			// THE 4TH. TRAIL
			new Action[]{
				new Action(ACTASK.APPER, (int)ACTPOSY.TOP),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.CORE, (int)COREACT.AROUND),
				new Action(ACTASK.HATCH, 0, 2, 8),		// No.0
				new Action(ACTASK.DOWN, (int)ACTPOSY.BTM),
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 1, 1, 8),		// No.1
				new Action(ACTASK.LEFT, (int)ACTPOSX.MID),
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 1, 0, 8),		// No.1
				new Action(ACTASK.UP, (int)ACTPOSY.TOP),
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 0, 1, 8),		// No.0
				new Action(ACTASK.RIGHT, (int)ACTPOSX.RIGHT),
				new Action(ACTASK.STBY),
				new Action(ACTASK.END)
			},
			// THE 5TH. TRAIL
			new Action[]{
				new Action(ACTASK.APPER, (int)ACTPOSY.TOP),
				new Action(ACTASK.HATCH, 1, 0, 1),		// No.1
				new Action(ACTASK.WAIT, 800),
				new Action(ACTASK.CORE, (int)COREACT.AROUND),
				new Action(ACTASK.LEFT, (int)ACTPOSX.MID),
				new Action(ACTASK.HATCH, 0, 2, 10),		// No.0
				new Action(ACTASK.WAIT, 1500),
				new Action(ACTASK.DOWN, (int)ACTPOSY.BTM),
				new Action(ACTASK.STBY),
				new Action(ACTASK.LEFT, (int)ACTPOSX.LEFT, 300),
				new Action(ACTASK.WAIT, 800),
				new Action(ACTASK.RIGHT, (int)ACTPOSX.MID, 200),
				new Action(ACTASK.HATCH, 1, 1, 30),		// No.1
				new Action(ACTASK.WAIT, 800),
				new Action(ACTASK.UP, (int)ACTPOSY.TOP),
				new Action(ACTASK.WAIT, 800),
				new Action(ACTASK.END)
			},
			// THE 6TH. TRAIL
			new Action[]{
				new Action(ACTASK.APPER, (int)ACTPOSY.TOP),
				new Action(ACTASK.HATCH, 1, 3, 5),		// No.1
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.CORE, (int)COREACT.AROUND),
				new Action(ACTASK.LEFT, (int)ACTPOSX.MID),
				new Action(ACTASK.HATCH, 1, 1, 5),		// No.1
				new Action(ACTASK.STBY),
				new Action(ACTASK.LEFT, (int)ACTPOSX.LEFT),
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.HATCH, 0, 1, 10),		// No.0
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.RIGHT, (int)ACTPOSX.RIGHT),
				new Action(ACTASK.LEFT, (int)ACTPOSX.MID),
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.HATCH, 0, 2, 5),		// No.0
				new Action(ACTASK.DOWN, (int)ACTPOSY.BTM),
				new Action(ACTASK.WAIT, 800),
				new Action(ACTASK.END)
			},
			// THE FINAL TRAIL
			new Action[]{
				new Action(ACTASK.APPER, (int)ACTPOSY.MID),
				new Action(ACTASK.HATCH, 1, 3, 1),		// No.1
				new Action(ACTASK.CORE, (int)COREACT.AROUND),
				new Action(ACTASK.LEFT, (int)ACTPOSX.MID),
				new Action(ACTASK.HATCH, 1, 3, 5),		// No.1
				new Action(ACTASK.STBY),
				new Action(ACTASK.LEFT, (int)ACTPOSX.MID),
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.RIGHT, (int)ACTPOSX.RIGHT),
				new Action(ACTASK.HATCH, 1, 0, 10),		// No.1
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.UP, (int)ACTPOSY.TOP),
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.HATCH, 0, 3, 10),		// No.0
				new Action(ACTASK.DOWN, (int)ACTPOSY.BTM),
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.HATCH, 0, 0, 10),		// No.0
				new Action(ACTASK.STBY),
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.UP, (int)ACTPOSY.MID),
				new Action(ACTASK.WAIT, 500),
				new Action(ACTASK.LEFT, (int)ACTPOSX.LEFT),
				new Action(ACTASK.WAIT, 1000),
				new Action(ACTASK.HATCH, 1, 1, 10),		// No.1
				new Action(ACTASK.RIGHT, (int)ACTPOSX.RIGHT),
				new Action(ACTASK.END)
			}
		};
		// 戦闘中：ボスの高さに対してどちらにハッチがあるか
		protected bool act_h;
		/// <summary>
		/// Stage index; it picks the pattern, raises the speed, is passed to the core reset and
		/// adds to HATCH_R counts.
		/// </summary>
		protected int round;
		//--------------------------------------------------------
		// 行動実行系変数
		//--------------------------------------------------------
		// スクリプト実行中のパターンデータ参照
		protected Action[] act;
		/// <summary>
		/// Index of the next step in act; it is advanced before the step's handler runs.
		/// </summary>
		protected int act_ptr;
		// 次のアクションが読めるか
		protected bool act_read;
		// WAIT用
		protected int act_time;
		// ボスの行動
		protected TASK task;
		// エントリー中の時刻
		protected int time_val;
		// 本体中心座標位置
		public double pos_x;
		/// <summary>
		/// Together with pos_x, this is the centre checked against aim_x/aim_y during moves and
		/// used for collision boxes.
		/// </summary>
		public double pos_y;
		// 今の時刻(action毎に代入される)
		protected int time_now;
		// MOVE関係
		protected double mov_s;
		protected double mov_s_base;
		protected BOSS_DIR mov_dir;
		protected int slow_cnt;
		/// <summary>
		/// Target coordinates for the current move; exec_move stops once the position reaches or
		/// passes them.
		/// </summary>
		protected double aim_x;
		protected double aim_y;
		// 攻撃している番号
		protected int atk_no;
		// 爆発カウント
		protected int exp_cnt;
		// 使用ハンドル
		protected EnemyBossBody body;
		protected EnemyBossLight light;
		protected EnemyBossBlur blur;
		protected EnemyBossCore core;
		protected EnemyBossHatch[] hatch;
		protected EasySound snd;
		protected Player player;
		protected Deadline dead;
		protected EnemyGenBoss gen;
		protected EnemyExpl expl;
		protected Random rnd;
		protected GameInfo ginf;

		/// <summary>
		/// Builds the visual parts and the two hatches, all sharing the one body so they can follow
		/// its position.
		/// </summary>
		public EnemyBoss( AppBaseParam p, Player player, Deadline dead, EnemyGenBoss gen, EnemyExpl expl ) {
			snd = p.snd;
			this.player = player;
			this.dead = dead;
			this.gen = gen;
			this.expl = expl;
			ginf = p.ginf;

			body  = new EnemyBossBody( p.spb, p.sptex );
			light = new EnemyBossLight( p.spb, p.sptex );
			blur  = new EnemyBossBlur( p.spb, p.sptex );
			core  = new EnemyBossCore( body, expl );
			hatch = new EnemyBossHatch[2];
			hatch[0] = new EnemyBossHatch( body, 0, gen );
			hatch[1] = new EnemyBossHatch( body, 1, gen );
			rnd  = new Random();
		}
		/// <summary>
		/// Hides the boss and stops script reading without changing the round.
		/// </summary>
		public void init() {
			task = TASK.NONE;
			act_read = false;
		}
		/// <summary>
		/// Stores the round used by the next apper(); like init, it leaves the boss absent until
		/// apper is called.
		/// </summary>
		public void reset( int round ) {
			this.round = round;
			task = TASK.NONE;
			act_read = false;
		}
		/// <summary>
		/// Speed is 4 plus 0.1 per round, capped at 6. Round 5 gives 4.5, and round 20 would give
		/// 6.0 rather than 6.0 uncapped at 20 and above.
		/// </summary>
		public void apper( int sn ) {
			task = TASK.NONE;
			mov_s = SPEED_MOVE + ( round * 0.1f );
			if ( mov_s > SPEED_MAX ) {
				mov_s = SPEED_MAX;
			}
			mov_s_base = mov_s;
			mov_dir = BOSS_DIR.NONE;
			light.reset();
			blur.reset();
			body.reset();
			core.reset( round );
			for ( int i = 0; i < hatch.Length; i++ ) {
				hatch[i].reset();
			}
			atk_no = 0;
			act_init( sn );
		}
		/// <summary>
		/// Rounds past the last pattern reuse the last one. With seven patterns, round 9 runs index
		/// 6, the final pattern.
		/// </summary>
		protected virtual void act_init( int sn ) {
			// ラウンドにより動きを変更
			int r = ( round < actData.Length ) ? round : ( actData.Length - 1 );
			act = actData[r];
			act_ptr = 0;
			act_read = true;
		}
		// スクリプト実行
		protected void action() {
			// Keeps executing steps until a handler returns false; END and unknown opcodes also
			// return false, so every pattern ends with END to stop reading.
			while ( act_read ) {
				int p1 = act[act_ptr].prm1;
				int p2 = act[act_ptr].prm2;
				int p3 = act[act_ptr].prm3;
				// Post-increment means act_ptr already points to the following step while the
				// handler runs.
				switch ( act[act_ptr++].task ) {
				case ACTASK.CSET:
					act_read = act_cset();
					break;
				case ACTASK.APPER:
					act_read = act_apper( p1 );
					break;
				case ACTASK.WAIT:
					act_read = act_wait( p1 );
					break;
				case ACTASK.STBY:
					act_read = act_stby();
					break;
				case ACTASK.LEFT:
					act_read = act_left( p1, p2 );
					break;
				case ACTASK.RIGHT:
					act_read = act_right( p1, p2 );
					break;
				case ACTASK.UP:
					act_read = act_up( p1, p2 );
					break;
				case ACTASK.DOWN:
					act_read = act_down( p1, p2 );
					break;
				case ACTASK.CORE:
					act_read = act_core( p1 );
					break;
				case ACTASK.HATCH:
					act_read = act_hatch( p1, p2, p3 );
					break;
				case ACTASK.HATCH_R:
					act_read = act_hatch_r( p1, p2, p3 );
					break;
				case ACTASK.ENEMY:
					act_read = act_enemy( p1, p2, p3 );
					break;
				case ACTASK.SPEEDUP:
					act_read = act_speed();
					break;
				case ACTASK.RELEASE:
					act_read = act_release();
					break;
				case ACTASK.END:
					act_read = act_end();
					break;
				default:
					act_read = false;
					break;
				}
			}
		}
		/// <summary>
		/// Calls changeChr on every part; it never blocks.
		/// </summary>
		protected bool act_cset() {
			body.changeChr();
			light.changeChr();
			blur.changeChr();
			core.changeChr();
			hatch[0].changeChr();
			hatch[1].changeChr();
			return true;
		}
		/// <summary>
		/// The boss starts at x 1472 and moves left to 1064. A MID request keeps the hatch side
		/// fixed (act_h true). Any other value ignores TOP versus BOTTOM and picks either side at
		/// 50% chance, placing the boss at the top (act_h true) or the bottom.
		/// </summary>
		protected bool act_apper( int y ) {
			aim_x = POS_STOP_X;
			aim_y = 0.0;
			pos_x = POS_APPER_X;
			if ( (ACTPOSY)y == ACTPOSY.MID ) {
				act_h = true;
				pos_y = POS_Y_M;
			}
			else {
				act_h = ( rnd.Next( 100 ) < 50 );
				pos_y = act_h ? POS_Y_T : POS_Y_B;
			}
			mov_dir = BOSS_DIR.LEFT;
			task = TASK.APPER;
			return false;
		}
		/// <summary>
		/// Resumes at the first update whose time is at least the target. For example, a WAIT of
		/// 1000 issued at 5000 releases on the first frame with pt at or above 6000.
		/// </summary>
		protected bool act_wait( int time ) {
			time_val = time_now + time;
			mov_dir = BOSS_DIR.NONE;
			task = TASK.WAIT;
			return false;
		}
		/// <summary>
		/// Blocks until exec_standby sees that the hatch last given an attack (atk_no) has stopped
		/// attacking.
		/// </summary>
		protected bool act_stby() {
			task = TASK.STANDBY;
			return false;
		}
		/// <summary>
		/// Stops enemy generation and closes both hatches as of the current time, then continues
		/// reading.
		/// </summary>
		protected bool act_release() {
			gen.stop();
			hatch[0].setClose( time_now );
			hatch[1].setClose( time_now );
			return true;
		}
		/// <summary>
		/// Ends the script by switching to the leave sequence.
		/// </summary>
		protected bool act_end() {
			setLeave();
			return false;
		}
		/// <summary>
		/// Doubles the current speed; the speed remains doubled until apper resets it or the
		/// explosion sets it.
		/// </summary>
		protected bool act_speed() {
			mov_s *= 2.0;
			slow_cnt = 2;
			return true;
		}
		/// <summary>
		/// Horizontal moves are never mirrored; dx shifts the target, for example MID with 200 aims
		/// at 840.
		/// </summary>
		protected bool act_left( int x, int dx ) {
			setAimX( x, dx );
			mov_dir = BOSS_DIR.LEFT;
			task = TASK.MOVE;
			return false;
		}
		protected bool act_right( int x, int dx ) {
			setAimX( x, dx );
			mov_dir = BOSS_DIR.RIGHT;
			task = TASK.MOVE;
			return false;
		}
		/// <summary>
		/// When the hatch side is flipped (act_h false), UP moves the boss down, mirroring the
		/// whole vertical pattern along with setAimY.
		/// </summary>
		protected bool act_up( int y, int dy ) {
			setAimY( y, dy );
			mov_dir = act_h ? BOSS_DIR.UP : BOSS_DIR.DOWN;
			task = TASK.MOVE;
			return false;
		}
		protected bool act_down( int y, int dy ) {
			setAimY( y, dy );
			mov_dir = act_h ? BOSS_DIR.DOWN : BOSS_DIR.UP;
			task = TASK.MOVE;
			return false;
		}
		/// <summary>
		/// Unknown core types leave the core unchanged but still let the script continue.
		/// </summary>
		protected bool act_core( int type ) {
			switch ( (COREACT)type ) {
			case COREACT.LEFT:
				core.setMove( 0 );
				break;
			case COREACT.RIGHT:
				core.setMove( 1 );
				break;
			case COREACT.AROUND:
				core.setMove( 2 );
				break;
			}
			return true;
		}
		/// <summary>
		/// Records which hatch is attacking so that STBY and ENEMY check the right one.
		/// </summary>
		protected bool act_hatch( int no, int type, int max ) {
			atk_no = no;
			hatch[no].setAttack( time_now, type, max );
			return true;
		}
		/// <summary>
		/// Adds the round to the count, up to 8. For example, max 5 in round 3 becomes 8, and in
		/// round 12 it becomes 13.
		/// </summary>
		protected bool act_hatch_r( int no, int type, int max ) {
			atk_no = no;
			max += ( round < 8 ) ? round : 8;
			hatch[no].setAttack( time_now, type, max );
			return true;
		}
		/// <summary>
		/// Spawns nothing while the hatch last given an attack is still attacking, yet the step
		/// still counts as done and reading continues.
		/// </summary>
		protected bool act_enemy( int type, int y, int dy ) {
			if ( hatch[atk_no].isAttack() ) {
				return true;
			}
			double yy = dy;
			switch ( (ACTPOSY)y ) {
			case ACTPOSY.TOP:
				yy += POS_Y_T;
				break;
			case ACTPOSY.MID:
				yy += POS_Y_M;
				break;
			case ACTPOSY.BTM:
				yy += POS_Y_B;
				break;
			}
			// Spawns enemies at a fixed x of 1312; y is the row plus the offset, e.g. TOP with 128
			// gives 288.
			gen.start( type, 1, 1312.0, yy );
			return true;
		}
		protected void setAimX( int x, int dx ) {
			switch ( (ACTPOSX)x ) {
			case ACTPOSX.LEFT:
				aim_x = POS_X_L;
				break;
			case ACTPOSX.MID:
				aim_x = POS_X_M;
				break;
			case ACTPOSX.RIGHT:
				aim_x = POS_X_R;
				break;
			}
			aim_x += dx;
		}
		/// <summary>
		/// With act_h false, TOP and BTM swap and the offset is subtracted. For example, TOP with
		/// dy 64 aims at 560 instead of 224.
		/// </summary>
		protected void setAimY( int y, int dy ) {
			if ( act_h ) {
				switch ( (ACTPOSY)y ) {
				case ACTPOSY.TOP:
					aim_y = POS_Y_T;
					break;
				case ACTPOSY.MID:
					aim_y = POS_Y_M;
					break;
				case ACTPOSY.BTM:
					aim_y = POS_Y_B;
					break;
				}
				aim_y += dy;
				return;
			}
			// 上下反転
			switch ( (ACTPOSY)y ) {
			case ACTPOSY.TOP:
				aim_y = POS_Y_B;
				break;
			case ACTPOSY.MID:
				aim_y = POS_Y_M;
				break;
			case ACTPOSY.BTM:
				aim_y = POS_Y_T;
				break;
			}
			aim_y -= dy;
		}
		/// <summary>
		/// Draws only the blur; kept separate from drawB so callers can place it in its own draw
		/// pass.
		/// </summary>
		public void drawA() {
			if ( task != TASK.NONE ) {
				blur.draw();
			}
		}
		public void drawB() {
			if ( task != TASK.NONE ) {
				body.draw();
				light.draw();
				core.draw();
				foreach ( EnemyBossHatch h in hatch ) {
					h.draw();
				}
			}
		}
		/// <summary>
		/// Script reading runs before the task step, so a release set by an exec_ method in one
		/// frame is read at the start of the next frame.
		/// </summary>
		public bool update( int pt ) {
			bool ret = false;

			time_now = pt;

			action();

			switch ( task ) {
			case TASK.NONE:
				return  false;
			case TASK.APPER:
				ret = exec_apper();
				break;
			case TASK.WAIT:
				exec_wait();
				break;
			case TASK.STANDBY:
				exec_standby();
				break;
			case TASK.MOVE:
				exec_move();
				break;
			case TASK.LEAVE:
				exec_leave();
				break;
			case TASK.EXPL:
				exec_expl();
				break;
			}
			// Passes the boss centre and 1.2 times the current speed to the deadline every frame
			// while present, including during leave and explosion.
			dead.boss( pos_x, pos_y, mov_s * 1.2f );
			// 座標更新
			body.pos.X = (float)pos_x;
			body.pos.Y = (float)pos_y;
			// ボディを更新
			body.update( pt );
			// 周囲の光を更新
			light.update( pt, body );
			// BLURを更新
			blur.update( pt, body, mov_dir );
			// 更新
			checkPlayer();
			// Runs after checkPlayer, so a core destroyed in the same frame as a player hit still
			// switches the task from LEAVE to EXPL.
			execCore();
			// ハッチを更新
			foreach ( EnemyBossHatch h in hatch ) {
				h.update( pt, body );
			}
			return ret;
		}
		/// <summary>
		/// Losing the player or touching the player both end the encounter by leaving; on contact
		/// the player is exploded first.
		/// </summary>
		protected void checkPlayer() {
			if ( !player.isLive() ) {
				setLeave();
				return;
			}
			if ( player_collision() ) {
				player.setExpl();
				setLeave();
			}
		}
		// プレイヤーとの衝突チェック
		virtual protected bool player_collision() {
			double bx = player.pos_x - pos_x;
			double by = player.pos_y - pos_y;
			return ( bx >= -CHECK_PX ) && ( bx <= CHECK_PX ) && ( by >= -CHECK_PY ) && ( by <= CHECK_PY );
		}
		/// <summary>
		/// When the core reports destruction, the boss plays the bonus sound, stops generation and
		/// hatches, turns off the light and starts the body explosion. It also resets the explosion
		/// timer and clears act_read so that no further script steps run.
		/// </summary>
		protected void execCore() {
			if ( core.update( time_now, body ) ) {
				// 破壊シーケンスへ移行
				snd.playSE( SE_NO.BONUS );
				// 敵出現停止
				gen.stop();
				hatch[0].setStop();
				hatch[1].setStop();
				light.off( time_now );
				body.setExpl( time_now );
				mov_dir = BOSS_DIR.NONE;
				time_val = time_now;
				exp_cnt = 0;
				task = TASK.EXPL;
				act_read = false;
				ginf.setBoss();
			}
		}
		/// <summary>
		/// Movement works as in a MOVE task; on the frame the boss reaches x 1064, the core light
		/// is switched on.
		/// </summary>
		public bool exec_apper() {
			bool ret = false;
			exec_move();
			if ( act_read ) {
				core.setLight( 1 );
			}
			return ret;
		}
		public void exec_wait() {
			if ( time_now >= time_val ) {
				act_read = true;
			}
		}
		/// <summary>
		/// Re-evaluated every frame until the active hatch stops attacking.
		/// </summary>
		public void exec_standby() {
			act_read = !hatch[atk_no].isAttack();
		}
		/// <summary>
		/// Positions are not clamped to the target and may overshoot by part of a step. Entering
		/// from 1472 to 1064 at speed 4 takes exactly 102 frames.
		/// </summary>
		public void exec_move() {
			switch ( mov_dir ) {
			case BOSS_DIR.LEFT:
				pos_x = pos_x - mov_s;
				if ( pos_x <= aim_x ) {
					act_read = true;
				}
				break;
			case BOSS_DIR.RIGHT:
				pos_x = pos_x + mov_s;
				if ( pos_x >= aim_x ) {
					act_read = true;
				}
				break;
			case BOSS_DIR.UP:
				pos_y = pos_y - mov_s;
				if ( pos_y <= aim_y ) {
					act_read = true;
				}
				break;
			case BOSS_DIR.DOWN:
				pos_y = pos_y + mov_s;
				if ( pos_y >= aim_y ) {
					act_read = true;
				}
				break;
			}
			if ( act_read ) {
				mov_dir = BOSS_DIR.NONE;
			}
		}
		/// <summary>
		/// Ignored when the boss is absent, already leaving or exploding, so repeated calls are
		/// harmless and cannot cancel an explosion.
		/// </summary>
		protected void setLeave() {
			switch ( task ) {
			case TASK.NONE:
			case TASK.LEAVE:
			case TASK.EXPL:
				break;
			default:
				task = TASK.LEAVE;
				mov_dir = BOSS_DIR.RIGHT;
				core.setLeave();
				hatch[0].setLeave();
				hatch[1].setLeave();
				gen.stop();
				break;
			}
		}
		protected void exec_leave() {
			// The boss stays in place until the core has finished leaving and neither hatch is
			// attacking, then drifts right until it passes x 1472.
			if ( core.isLeave() && ( !hatch[0].isAttack() && !hatch[1].isAttack() ) ) {
				pos_x += mov_s;
				if ( pos_x >= POS_APPER_X ) {
					task = TASK.NONE;
				}
			}
		}
		// 爆発処理
		protected void exec_expl() {
			// Time since the phase start. It is reset when phase 1 ends and is pushed back 50 per
			// frame in the drift phase, so t grows faster there.
			int t = time_now - time_val;
			// 壊すもの
			switch ( exp_cnt ) {
			// At 1000 both hatches explode; the exploding phase then waits until t exceeds 2000,
			// measured from the same start, before the body moves.
			case 0:		// ハッチ爆破を作る
				if ( t >= 1000 ) {
					expl.setExplHatch( hatch[0].setExpl(), pos_y );
					expl.setExplHatch( hatch[1].setExpl(), pos_y );
					exp_cnt++;
				}
				break;
			case 1:		// ウエイト
				if ( t > 2000 ) {
					exp_cnt++;
					time_val = time_now;
					mov_s = SPEED_EXPL;
				}
				break;
			// exp_cnt is 2 when this phase starts, so the first body explosion comes once t
			// reaches 1536 (3 times 512), and each later one comes 512 units after the last. The x
			// offset ranges from -25.5 to 126.5 in steps of 8, the y offset from -3 to 45, and
			// explosions at or past x 1296 are skipped.
			default:	// 本体引き戻し
				// 爆散と移動
				time_val -= 50;
				pos_x += mov_s;
				if ( pos_x >= POS_APPER_X ) {
					task = TASK.NONE;
				}
				else if ( ( t >> 9 ) > exp_cnt ) {
					exp_cnt++;
					double xx = pos_x + Math.Round( rnd.NextDouble() * EXPL_RND_X ) * 8 - ( 9.5 + 16.0 );
					if ( xx < EXPL_AREA_R ) {
						double yy = pos_y + Math.Round( rnd.NextDouble() * EXPL_RND_Y ) * 8 - ( 8.0 - 5.0 );
						expl.setExpl( -1,xx , yy );
					}
				}
				break;
			}
			// Draws one extra random value on every call, which shifts the sequence seen by later
			// calls.
			rnd.NextDouble();
		}
		public bool isExist() {
			return ( task != TASK.NONE );
		}
		/// <summary>
		/// Returns true for a point inside the same 424 by 184 box used for player contact, but
		/// only while the boss is present.
		/// </summary>
		public bool checkShot( double x, double y ) {
			if ( task != TASK.NONE ) {
				x -= pos_x;
				y -= pos_y;
				if ( ( x >= -CHECK_PX ) && ( x <= CHECK_PX ) && ( y >= -CHECK_PY ) && ( y <= CHECK_PY ) ) {
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Empty in the base class; subclasses may override it.
		/// </summary>
		virtual public void setSlow() {
		}

	}
}
