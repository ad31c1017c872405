/*
 * Shows a purchase prompt with one of three language-specific backgrounds and waits for the player
 * to open the marketplace or back out. open picks the background from its parameter and starts a
 * white fade-in. exec then moves through fade-in, input and fade-out stages. When the fade-out
 * ends, it hands control to the title screen or the exit screen, depending on the choice recorded
 * in res.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

/////////////////////////////////////////////////////

namespace jalvator.game
{
	public class AppBuy : AppBase
	{
		public enum PARAM {
			CLEAR, EXIT, GAME, 
		}

		private enum TASK {
			WHITEIN, UPDATE, FADEOUT,
		}

		private enum RESULT {
			MARKET, TITLE, EXIT,
		}

		//──────────────────────────────────────────────────

		private TASK task;
		private PARAM mode;
		private RESULT res;

		private easy.EasySpriteBG bg;

		//──────────────────────────────────────────────────

		public AppBuy( AppBaseParam prm ) : base( prm )
		{
			// Three slots are loaded in PARAM order, so open can use its parameter directly as the
			// texture index: CLEAR picks the first image, EXIT the second and GAME the third.
			bg = new easy.EasySpriteBG( prm.spb, prm.cont, 3 );
			if( AppMain.language == LANGUAGE.JP ){
				bg.load( "sprite\\bg_buynow1j" );
				bg.load( "sprite\\bg_buynow2j" );
				bg.load( "sprite\\bg_buynow3j" );
			}else{
				bg.load( "sprite\\bg_buynow1e" );
				bg.load( "sprite\\bg_buynow2e" );
				bg.load( "sprite\\bg_buynow3e" );
			}
		}

		// 初期化
		protected override void open( int param )
		{
			mode = (PARAM)param;
			scboard.disp( false );
			// The raw parameter doubles as the background slot index, which depends on the load
			// order in the constructor.
			bg.setTex( param );

			fade.setMode( easy.SPRITEFADE_EFFECT.WHITEIN );
			task = TASK.WHITEIN;
		}

		// ゲーム処理
		public override APP_RESULT exec()
		{
			switch( task ){
			case TASK.WHITEIN:
				if( !fade.isBusy() ){
					task = TASK.UPDATE;
				};
				break;
			case TASK.UPDATE:
				exec_update();
				break;
			case TASK.FADEOUT:
				if( !fade.isBusy() ){
					// The market and title choices both return to the title screen and differ only
					// in the parameter passed to it.
					switch( res ){
					case RESULT.TITLE:	// タイトルへ
						return appChange( APP_CALL.TITLE, (int)AppTitle.PARAM.INST );
					case RESULT.MARKET:	// マーケットへ
						return appChange( APP_CALL.TITLE, (int)AppTitle.PARAM.BUY );
					case RESULT.EXIT:	// ゲーム終了
						return appChange( APP_CALL.EXIT,
											(int)AppExit.EXIT_CODE.INIT );
					}
					time_total = 0;
				};
				break;
			};

			return APP_RESULT.EXEC;
		}

		// ゲーム処理
		private void exec_update()
		{
			// X is checked before CANCEL, so a frame where both buttons trigger goes to the
			// market.
			if( pad.checkTrigger( easy.EASYPAD.X ) ){	// Xでマーケットへ
				guide.marketplace();
				fade.setMode( easy.SPRITEFADE_EFFECT.WHITEOUT );
				task = TASK.FADEOUT;
				res = RESULT.MARKET;
				return;
			};
			if( pad.checkTrigger( easy.EASYPAD.CANCEL ) ){
				// Only a screen opened with PARAM.EXIT quits the game on cancel; every other mode
				// returns to the title.
				if( mode == PARAM.EXIT ){	// Yキーでアプリ終了
					snd.playVOICE( easy.VOICE_NO.TITLE_EXIT );
					fade.setMode( easy.SPRITEFADE_EFFECT.BLACKOUT );
					task = TASK.FADEOUT;
					res = RESULT.EXIT;
				}else{						// ボタンでタイトルへ
					fade.setMode( easy.SPRITEFADE_EFFECT.WHITEOUT );
					task = TASK.FADEOUT;
					res = RESULT.TITLE;
				}
			}
		}

		// BG描画
		public override void drawBG()
		{
			bg.draw();
		}
	}
}
