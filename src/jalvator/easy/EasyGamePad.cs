/*
 * Reads one controller each frame and packs its state into a single int of button bits. Analog
 * triggers and stick directions become bits through separate on and off thresholds, so a value
 * near the limit does not flicker. Update must run once per frame before any bit is read: it saves
 * the previous bits in btn_old, which the threshold tests need, then rebuilds btn_stat from
 * scratch. getEasyButton folds the left-stick bits onto the D-pad bits, so either input moves the
 * same direction. Vibration requests go to an EasyGamePadVib, whose countdown advances on each
 * connected Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace jalvator.easy {
	public class EasyGamePad {
		/// <summary>
		/// Each constant is a distinct bit, so any set of held inputs fits in one int. The low 16
		/// bits are digital buttons and triggers; bits 16 to 23 are stick directions.
		/// </summary>
		public const int BUTTON_UP = 0x01;
		public const int BUTTON_DOWN = 0x02;
		public const int BUTTON_LEFT = 0x04;
		public const int BUTTON_RIGHT = 0x08;
		public const int BUTTON_A = 0x10;
		public const int BUTTON_B = 0x20;
		public const int BUTTON_X = 0x40;
		public const int BUTTON_Y = 0x80;
		public const int BUTTON_L = 0x100;
		public const int BUTTON_R = 0x200;
		public const int BUTTON_START = 0x400;
		public const int BUTTON_BACK = 0x800;
		public const int BUTTON_LT = 0x1000;
		public const int BUTTON_RT = 0x2000;
		public const int BUTTON_LS = 0x4000;
		public const int BUTTON_RS = 0x8000;
		public const int BUTTON_LU = 0x010000;
		public const int BUTTON_LD = 0x020000;
		public const int BUTTON_LL = 0x040000;
		public const int BUTTON_LR = 0x080000;
		public const int BUTTON_RU = 0x100000;
		public const int BUTTON_RD = 0x200000;
		public const int BUTTON_RL = 0x400000;
		public const int BUTTON_RR = 0x800000;
		/// <summary>
		/// A trigger turns its bit on at 0.4 or more, and once on keeps it while above 0.3.
		/// Example: a value of 0.35 keeps BUTTON_LT set if it was set last frame, but does not set
		/// it from released.
		/// </summary>
		protected const float TRIGGER_ON = 0.4f;
		protected const float TRIGGER_OFF = 0.3f;
		/// <summary>
		/// Each stick axis works the same way: its bit turns on at 0.2 in magnitude and is held
		/// while the magnitude stays above 0.1.
		/// </summary>
		protected const float STICK_ON = 0.2f;
		protected const float STICK_OFF = 0.1f;

		public PlayerIndex id;
		protected EasyGamePadVib vib;

		protected GamePadState padstate;
		public int btn_stat;
		public int btn_old;
		public float trg_l, trg_r;
		public float stk_lx, stk_ly;
		public float stk_rx, stk_ry;
		/// <summary>
		/// True only while the last Update found the controller connected.
		/// </summary>
		public bool exist;

		public EasyGamePad(PlayerIndex id) {
			this.id = id;
			vib = new EasyGamePadVib (id);

			btn_stat = 0;				//	ボタン押しっぱなし状態
			btn_old = 0;				//	ボタン押しっぱなし状態（前）
			trg_l = 0;					//	左トリガー状態
			trg_r = 0;					//	右トリガー状態
			stk_lx = 0;					//	左スティック状態（横）
			stk_ly = 0;					//	左スティック状態（縦）
			stk_rx = 0;					//	右スティック状態（横）
			stk_ry = 0;					//	右スティック状態（縦）
			exist = false;
		}

		public virtual void Update() {
			padstate = GamePad.GetState (id);
			// btn_old must be saved before btn_stat is cleared, because the trigger and stick
			// tests below read it to see whether a bit was already on.
			btn_old = btn_stat;
			// Cleared even when the pad is disconnected, so a pad that drops out reports no
			// buttons held.
			btn_stat = 0;

			if(padstate.IsConnected) {
				exist = true;
				//	ボタンの代入
				btn_stat |= padstate.DPad.Up == ButtonState.Pressed ? BUTTON_UP : 0;
				btn_stat |= padstate.DPad.Down == ButtonState.Pressed ? BUTTON_DOWN : 0;
				btn_stat |= padstate.DPad.Left == ButtonState.Pressed ? BUTTON_LEFT : 0;
				btn_stat |= padstate.DPad.Right == ButtonState.Pressed ? BUTTON_RIGHT : 0;
				btn_stat |= padstate.Buttons.A == ButtonState.Pressed ? BUTTON_A : 0;
				btn_stat |= padstate.Buttons.B == ButtonState.Pressed ? BUTTON_B : 0;
				btn_stat |= padstate.Buttons.X == ButtonState.Pressed ? BUTTON_X : 0;
				btn_stat |= padstate.Buttons.Y == ButtonState.Pressed ? BUTTON_Y : 0;
				btn_stat |= padstate.Buttons.Start == ButtonState.Pressed ? BUTTON_START : 0;
				btn_stat |= padstate.Buttons.Back == ButtonState.Pressed ? BUTTON_BACK : 0;
				btn_stat |= padstate.Buttons.LeftShoulder == ButtonState.Pressed ? BUTTON_L : 0;
				btn_stat |= padstate.Buttons.RightShoulder == ButtonState.Pressed ? BUTTON_R : 0;
				btn_stat |= padstate.Buttons.LeftStick == ButtonState.Pressed ? BUTTON_LS : 0;
				btn_stat |= padstate.Buttons.RightStick == ButtonState.Pressed ? BUTTON_RS : 0;

				//	トリガーの代入
				trg_l = padstate.Triggers.Left;
				if(trg_l >= TRIGGER_ON || (trg_l > TRIGGER_OFF && (btn_old & BUTTON_LT) != 0)) btn_stat |= BUTTON_LT;
				trg_r = padstate.Triggers.Right;
				if(trg_r >= TRIGGER_ON || (trg_r > TRIGGER_OFF && (btn_old & BUTTON_RT) != 0)) btn_stat |= BUTTON_RT;

				//	左スティックの代入
				stk_lx = padstate.ThumbSticks.Left.X;
				// Negative X sets BUTTON_LR and positive X sets BUTTON_LL; getEasyButton maps
				// these to LEFT and RIGHT. The else-if keeps the two opposite bits of one axis
				// from being set together.
				if(stk_lx <= -STICK_ON || (stk_lx < -STICK_OFF && (btn_old & BUTTON_LR) != 0)) btn_stat |= BUTTON_LR;
				else if(stk_lx >= STICK_ON || (stk_lx > STICK_OFF && (btn_old & BUTTON_LL) != 0)) btn_stat |= BUTTON_LL;
				stk_ly = padstate.ThumbSticks.Left.Y;
				// Negative Y sets BUTTON_LD and positive Y sets BUTTON_LU, which getEasyButton
				// maps to DOWN and UP.
				if(stk_ly <= -STICK_ON || (stk_ly < -STICK_OFF && (btn_old & BUTTON_LD) != 0)) btn_stat |= BUTTON_LD;
				else if(stk_ly >= STICK_ON || (stk_ly > STICK_OFF && (btn_old & BUTTON_LU) != 0)) btn_stat |= BUTTON_LU;

				//	右スティックの代入
				stk_rx = padstate.ThumbSticks.Right.X;
				// The right stick follows the same pattern, but getEasyButton folds none of its
				// bits into a direction, so they show only through btn_stat.
				if(stk_rx <= -STICK_ON || (stk_rx < -STICK_OFF && (btn_old & BUTTON_RR) != 0)) btn_stat |= BUTTON_RR;
				else if(stk_rx >= STICK_ON || (stk_rx > STICK_OFF && (btn_old & BUTTON_RL) != 0)) btn_stat |= BUTTON_RL;
				stk_ry = padstate.ThumbSticks.Right.Y;
				if(stk_ry <= -STICK_ON || (stk_ry < -STICK_OFF && (btn_old & BUTTON_RD) != 0)) btn_stat |= BUTTON_RD;
				else if(stk_ry >= STICK_ON || (stk_ry > STICK_OFF && (btn_old & BUTTON_RU) != 0)) btn_stat |= BUTTON_RU;

				//	振動の更新
				vib.update();

			} else {
				// On disconnect the analog values are zeroed and the motors are turned off;
				// btn_stat is already 0 from above.
				exist = false;
				trg_l = 0;					//	左トリガー状態
				trg_r = 0;					//	右トリガー状態
				stk_lx = 0;					//	左スティック状態（横）
				stk_ly = 0;					//	左スティック状態（縦）
				stk_rx = 0;					//	右スティック状態（横）
				stk_ry = 0;					//	右スティック状態（縦）
				vib.off();
			}
		}

		/// <summary>
		/// Copies the 16 digital and trigger bits, then ORs the left-stick bits onto the D-pad
		/// bits. Example: with D-pad Up released and the left stick at Y 0.5, BUTTON_LU is set, so
		/// the result has BUTTON_UP. Right-stick bits are dropped.
		/// </summary>
		public int getEasyButton() {
			int ret;
			ret = (btn_stat & BUTTON_UP) != 0 ? BUTTON_UP : 0;
			ret |= (btn_stat & BUTTON_DOWN) != 0 ? BUTTON_DOWN : 0;
			ret |= (btn_stat & BUTTON_LEFT) != 0 ? BUTTON_LEFT : 0;
			ret |= (btn_stat & BUTTON_RIGHT) != 0 ? BUTTON_RIGHT : 0;
			ret |= (btn_stat & BUTTON_A) != 0 ? BUTTON_A : 0;
			ret |= (btn_stat & BUTTON_B) != 0 ? BUTTON_B : 0;
			ret |= (btn_stat & BUTTON_X) != 0 ? BUTTON_X : 0;
			ret |= (btn_stat & BUTTON_Y) != 0 ? BUTTON_Y : 0;
			ret |= (btn_stat & BUTTON_L) != 0 ? BUTTON_L : 0;
			ret |= (btn_stat & BUTTON_R) != 0 ? BUTTON_R : 0;
			ret |= (btn_stat & BUTTON_START) != 0 ? BUTTON_START : 0;
			ret |= (btn_stat & BUTTON_BACK) != 0 ? BUTTON_BACK : 0;
			ret |= (btn_stat & BUTTON_LT) != 0 ? BUTTON_LT : 0;
			ret |= (btn_stat & BUTTON_RT) != 0 ? BUTTON_RT : 0;
			ret |= (btn_stat & BUTTON_LS) != 0 ? BUTTON_LS : 0;
			ret |= (btn_stat & BUTTON_RS) != 0 ? BUTTON_RS : 0;

			//	左スティックにアサイン
			ret |= (btn_stat & BUTTON_LU) != 0 ? BUTTON_UP : 0;
			ret |= (btn_stat & BUTTON_LD) != 0 ? BUTTON_DOWN : 0;
			ret |= (btn_stat & BUTTON_LR) != 0 ? BUTTON_LEFT : 0;
			ret |= (btn_stat & BUTTON_LL) != 0 ? BUTTON_RIGHT : 0;
			return ret;
		}

		/// <summary>
		/// The count is in Update calls, since the helper only counts down when Update runs on a
		/// connected pad.
		/// </summary>
		public virtual void setVib(float lv, float rv, int cnt) {
			vib.set(lv, rv, cnt);
		}

		public virtual void setVib(float lv, float rv, int cnt, int rel) {
			vib.set(lv, rv, cnt, rel);
		}

	}
}
