/*
 * Controls the player ship through a task state. In DEMO it slides right until pt reaches 1000 and
 * hands over to MOVE at 3500. MOVE reads the pad and fires through PlayerShot with a leftward
 * recoil. It clamps the ship to the play area except on the left, where crossing AREA_L starts a
 * timed EXPL sequence that ends in NONE. Each update then passes the new position to the body,
 * core, light and explosion parts.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using jalvator.easy;

namespace jalvator.game
{
	public class Player
	{
		//判定円の半径
		public const double CHECK_R = 28d;
		
		//「GAME START」と表示した位置
		public const float POS_START_X = -32;
		public const float POS_START_Y = 400;
		
		//移動可能エリア
		private const float AREA_L = 64;
		private const float AREA_R = 1152;
		private const float AREA_T = 96;
		private const float AREA_B = 688;

		//移動速度一定
		private const float SPEED_APPR = 8;
		private const float SPEED_MOVE = 4;
		private const float SPEED_MONO = 4.4f;
		private const float SPEED_SHOT = 24;
		
		//爆散の速度一定
		private const float SPEED_EXPL_X1 = -1f;
		private const float SPEED_EXPL_Y1 = 1f;
		private const float SPEED_EXPL_X2 = -0.2f;
		private const float SPEED_EXPL_Y2 = 0.8f;
		private const float SPEED_EXPL_X3 = -0.5f;
		private const float SPEED_EXPL_Y3 = 0.4f;
		
		//移動変化動作時間
		private const int TIME_EXPL_MIN2 = 300;
		private const int TIME_EXPL_MIN3 = 600;
		private const int TIME_EXPL_SHIP = 900;
		
		private enum TASK
		{
			NONE,
			DEMO,
			MOVE,
			EXPL,
		};
		
		private enum EXPLACT
		{
			MOV1,
			MOV2,
			MOV3,
			STOP,
		};
		
		private TASK task;
		private int time;
		private EXPLACT expl_act;
		private bool clr_f;
		
		public double pos_x,pos_y;
		private double mov_x,mov_y;
		protected double mov_s;
		private PlayerCore core;
		private PlayerLight light;
		private PlayerBody body;
		private bool f_blur;
		private PlayerExpl expl;
		private EasyPad pad;
		private EasySound snd;
		private PlayerShot shot;
		
		public Player(AppBaseParam p,PlayerShot shot)
		{
			pad = p.pad;
			snd = p.snd;
			this.shot = shot;
			
			body = new PlayerBody(p.spb,p.sptex);
			core = new PlayerCore(body);
			light = new PlayerLight(body);
			expl = new PlayerExpl(p.spb,p.sptex);
		}
		
		public void init(GameMode mode)
		{
			pos_x = POS_START_X;
			pos_y = POS_START_Y;
			mov_s = mode==GameMode.MONOSHOT? SPEED_MONO: SPEED_MOVE;
			f_blur = true;
			
			// Modes whose value exceeds 2 reuse pattern 0 for the parts.
			int j = (int)mode;
			if(j>2){
				j = 0;
			}
			body.init(j);
			core.init(j);
			light.init(j);
			expl.init();
			
			mov_x = 8d;
			mov_y = 0d;
			clr_f = false;
			time = 0;
			task = TASK.DEMO;
			
		}
		
		public void drawA()
		{
			light.draw();
		}
		
		public void draw()
		{
			if(task!=TASK.NONE){
				body.draw();
				core.draw();
			}
			expl.draw();
		}
		
		public void update(int pt)
		{
			switch(task){
				case TASK.DEMO:
					exec_demo(pt);
					break;
				
				case TASK.MOVE:
					exec_move(pt);
					break;
				
				case TASK.EXPL:
					exec_expl(pt);
					break;
				
				case TASK.NONE:
					break;
			}
			
			body.update(pt,pos_x,pos_y);
			core.update(pt,body);
			light.update(pt,body,f_blur,clr_f);
			expl.update(pt,pos_x,pos_y);
		}
		
		protected void exec_demo(int pt)
		{
			// The ship moves 8 per update from x = -32 while pt is under 1000. From then on it
			// stops and blur is off.
			pos_x += mov_x;
			if(pt<1000){
				return;
			}
			mov_x = 0;
			f_blur = false;
			if(pt>=3500){
				task = TASK.MOVE;
			}
		}
		
		protected void exec_move(int pt)
		{
			if(clr_f){
				return;
			}
			
			double x = pos_x;
			double y = pos_y;
			
			if(pad.checkTrigger(EASYPAD.SHOT) && shot.shot((float)x,(float)y)){
				mov_x += SPEED_SHOT;
				snd.playSE(SE_NO.SHOT,x,y);
				f_blur = true;
				body.setShot(pt);
			}
			
			// Recoil: mov_x is subtracted from x and then decays by a quarter each update. One
			// shot from rest moves the ship 24, then 18, then 13.5 and so on. Once mov_x is 0.1 or
			// less it resets to 0, along with body pattern 0.
			x -= mov_x;
			if(mov_x>0.1){
				mov_x -= mov_x*0.25;
				f_blur = mov_x>2;
			}else{
				mov_x = 0;
				body.setPattern(0);
			}
			if(pad.checkButton(EASYPAD.LEFT)){
				x -= mov_s;
			}
			if(pad.checkButton(EASYPAD.RIGHT)){
				// RIGHT has no effect while any recoil remains.
				if(mov_x==0){
					x += mov_s;
				}
			}
			if(pad.checkButton(EASYPAD.UP)){
				y -= mov_s;
			}
			if(pad.checkButton(EASYPAD.DOWN)){
				y += mov_s;
			}
			
			// The left edge is not clamped: passing it starts the explosion, and the position is
			// still stored on this update.
			if(x<AREA_L){
				setExpl();
			}
			if(x>AREA_R){
				x = AREA_R;
			}
			if(y<AREA_T){
				y = AREA_T;
			}
			if(y>AREA_B){
				y = AREA_B;
			}
			
			pos_x = x;
			pos_y = y;
		}
		
		public void setExpl()
		{
			if(task==TASK.MOVE){
				task = TASK.EXPL;
				expl_act = EXPLACT.MOV1;
				// Setting time to -1 makes exec_expl latch the pt of its first call as the start
				// of the sequence.
				time = -1;
				mov_x = 0;
				f_blur = false;
				core.setDie();
				light.off();
				expl.small();
			}
		}
		
		private void exec_expl(int pt)
		{
			if(time<0){
				time = pt;
			}
			// From here pt is the time since the explosion began. Each stage waits for its
			// threshold, then advances expl_act to the next enum value.
			pt -= time;
			
			pos_x += mov_x;
			pos_y += mov_y;
			
			switch(expl_act){
				case EXPLACT.MOV1:
					mov_x = SPEED_EXPL_X1;
					mov_y = SPEED_EXPL_Y1;
					body.setPattern(0);
					snd.playSE(SE_NO.CRASH);
					pad.setVib(1f,0.5f,12,12);
					expl_act++;
					break;
					
				case EXPLACT.MOV2:
					if(pt>=TIME_EXPL_MIN2){
						mov_x = SPEED_EXPL_X2;
						mov_y = SPEED_EXPL_Y2;
						pad.setVib(0.6f,0.8f,12,12);
						expl_act++;
					}
					break;
					
				case EXPLACT.MOV3:
					if(pt>=TIME_EXPL_MIN3){
						mov_x = SPEED_EXPL_X3;
						mov_y = SPEED_EXPL_Y3;
						pad.setVib(1,0.5f,20,20);
						expl_act++;
					}
					break;
					
				case EXPLACT.STOP:
					// After 900, motion stops, the large explosion plays, and the NONE task hides
					// the body and core in draw.
					if(pt>=TIME_EXPL_SHIP){
						mov_x = 0;
						mov_y = 0;
						expl.large();
						task = TASK.NONE;
					}
					break;
			}
		}
		
		public bool isLive()
		{
			switch(task){
				case TASK.DEMO:
				case TASK.MOVE:
					return true;
				
				default:
					return false;
			}
		}
		
		/// <summary>
		/// While the flag is set, exec_move returns at once, so the ship neither moves nor fires.
		/// Setting it also clears any recoil.
		/// </summary>
		public void setClr(bool f)
		{
			clr_f = f;
			mov_x = 0;
		}
	}
}
