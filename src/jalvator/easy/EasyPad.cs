/*
 * Wraps the four controllers and exposes one of them, the selected pad, as the game's input: stat
 * holds the buttons held and trig the buttons newly pressed this frame. update must be called once
 * per frame before checkButton or checkTrigger. It polls every controller, so selectStart can see
 * Start held on any of them, but derives stat and trig from the selected pad only.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace jalvator.easy {
	/// <summary>
	/// Several members share a value; CLEAR, DECIDE, A and SHOT are all BUTTON_A, so a check by any
	/// of them tests the same bit.
	/// </summary>
	public enum EASYPAD {
		UP = EasyGamePad.BUTTON_UP,
		DOWN = EasyGamePad.BUTTON_DOWN,
		LEFT = EasyGamePad.BUTTON_LEFT,
		RIGHT = EasyGamePad.BUTTON_RIGHT,
		CLEAR = EasyGamePad.BUTTON_A,
		SKILL = EasyGamePad.BUTTON_B,
		FREEZE = EasyGamePad.BUTTON_X,
		OPTION = EasyGamePad.BUTTON_Y,
		MENU = EasyGamePad.BUTTON_START,
		RETURN = EasyGamePad.BUTTON_BACK,
		DECIDE = EasyGamePad.BUTTON_A,
		CANCEL = EasyGamePad.BUTTON_B,
		A = EasyGamePad.BUTTON_A,
		B = EasyGamePad.BUTTON_B,
		X = EasyGamePad.BUTTON_X,
		Y = EasyGamePad.BUTTON_Y,
		L = EasyGamePad.BUTTON_L,
		R = EasyGamePad.BUTTON_R,
		LT = EasyGamePad.BUTTON_LT,
		RT = EasyGamePad.BUTTON_RT,
		BACK = EasyGamePad.BUTTON_BACK,
		START = EasyGamePad.BUTTON_START,
		SHOT = EasyGamePad.BUTTON_A,
		NONE = 0x0000
	};

	public class EasyPad {
		EasyGamePad[] pads;
		EasyGamePad pad;

		int sold;
		public int stat;
		public int trig;
		public PlayerIndex ID;

		public EasyPad() {
			pads = new EasyGamePad[4];
			for(int n = 0; n < 4; n++) {
				pads[n] = new EasyGamePad ((PlayerIndex)n);
			}
			pad = pads[0];
			ID = PlayerIndex.One;

			sold = 0;				//	ボタン押しっぱなし状態（前）
			stat = 0;				//	ボタン押しっぱなし状態
			trig = 0;				//	ボタン押し始め状態
		}

		public void update() {
			foreach(EasyGamePad p in pads) {
				p.Update();
			}

			sold = stat;
			stat = pad.getEasyButton();
			// Bits set now but not in the previous frame. Example: sold 0x10 and stat 0x11 give
			// trig 0x01, so UP was just pressed.
			trig = stat & ~sold;
		}

		/// <summary>
		/// Picks the first pad, in index order, whose raw bits show Start held, and makes it the
		/// selected pad. sold still holds the previous pad's bits, so the next trig is computed
		/// against them.
		/// </summary>
		public bool selectStart() {
			foreach(EasyGamePad p in pads) {
				if((p.btn_stat & EasyGamePad.BUTTON_START) != 0) {
					pad = p;
					ID = p.id;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reflects only the selected pad, as of the last update.
		/// </summary>
		public bool checkConnect() {
			return pad.exist;
		}

		public bool checkButton(EASYPAD n) {
			return (stat & (int)n) != 0;
		}

		public bool checkTrigger(EASYPAD n) {
			return (trig & (int)n) != 0;
		}

		public void setVib(float lv, float rv, int cnt) {
			pad.setVib (lv, rv, cnt);
		}

		public void setVib(float lv, float rv, int cnt, int rel) {
			pad.setVib (lv, rv, cnt, rel);
		}
	}
}
