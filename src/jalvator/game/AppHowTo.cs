/*
 * Runs a how-to screen in three stages. open hides the score board, resets the background and
 * starts a white fade-in, and exec waits for that fade to end before it reads the pad. In the
 * update stage, B or BACK plays a cancel sound and starts a white fade-out, while LEFT and RIGHT
 * page the background. When the fade-out ends, exec switches to the title app's menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using jalvator.easy;
using jalvator.easy.exceptions;

namespace jalvator.game
{
	public class AppHowTo:AppBase
	{
		private enum TASK
		{
			WHITEIN,
			UPDATE,
			WHITEOUT,
		};
		
		private const float POS_START_X = 384;
		private const float POS_START_Y = 384;
		private const float POS_COPY_X = 744;
		private const float POS_COPY_Y = 656;
		
		private HowToBG bg;
		private TASK task;
		
		public AppHowTo(AppBaseParam prm):base(prm)
		{
			bg = new HowToBG(prm);
		}
		
		protected override void open(int param)
		{
			scboard.disp(false);
			bg.init();
			fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
			task = TASK.WHITEIN;
		}
		
		public override APP_RESULT exec()
		{
			switch(task){
				case TASK.WHITEIN:
					if(!fade.isBusy()){
						task = TASK.UPDATE;
					}
					break;
					
				case TASK.UPDATE:
					exec_press();
					break;
					
				case TASK.WHITEOUT:
					if(!fade.isBusy()){
						return appChange(APP_CALL.TITLE,(int)AppTitle.PARAM.MENU);
					}
					break;
			}
			
			bg.update();
			return APP_RESULT.EXEC;
		}
		
		public override void drawBG()
		{
			bg.draw();
		}
		
		public override void drawSpriteAlpha()
		{
		}
		
		private void exec_press()
		{
			if(pad.checkTrigger(EASYPAD.B) || pad.checkTrigger(EASYPAD.BACK)){
				snd.playSE(SE_NO.CANCEL);
				fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
				task = TASK.WHITEOUT;
				return;
			}
			
			// The feed sound plays only when feed reports true for that page step.
			if(pad.checkTrigger(EASYPAD.LEFT) && bg.feed(-1)){
				snd.playSE(SE_NO.FEED);
			}
			
			if(pad.checkTrigger(EASYPAD.RIGHT) && bg.feed(1)){
				snd.playSE(SE_NO.FEED);
			}
		}
	}
}
