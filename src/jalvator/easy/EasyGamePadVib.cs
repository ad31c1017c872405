/*
 * Drives one controller's two vibration motors for a set number of update calls, and can fade them
 * out over the last rel calls before stopping.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace jalvator.easy {
	public class EasyGamePadVib {
		PlayerIndex id;
		int v_cnt;
		int v_rel;

		float v_rr, l_val, r_val;

		public EasyGamePadVib(PlayerIndex id) {
			this.id = id;
			v_cnt = 0;
		}

		public void update() {
			// v_cnt 0 means idle, and reaching 1 stops the motors. Example: set(1, 1, 60, 20)
			// holds full strength until the count falls below 20, then scales by v_cnt/20 (19/20,
			// 18/20, and so on) until it stops at 1.
			switch(v_cnt) {
			case 1:
				stop();
				break;
			case 0:
				break;
			default:
				v_cnt--;
				if(v_cnt < v_rel) {					//	振動の減少
					float v = v_cnt * v_rr;
					vib_set (l_val * v, r_val * v);
				}
				break;
			}
		}

		/// <summary>
		/// Silences the motors but keeps v_cnt, so the countdown resumes on the next update.
		/// </summary>
		public void off() {
			if(v_cnt > 0) vib_set(0, 0);
		}

		public void stop() {
			vib_set (0, 0);
			v_cnt = 0;
		}

		public void set(float lv, float rv, int cnt) {
			v_cnt = cnt;
			// A v_rel of 0 means no fade, since the count never falls below 0 in update.
			v_rel = 0;
			l_val = lv; r_val = rv;
			vib_set (lv, rv);
		}

		public void set(float lv, float rv, int cnt, int rel) {
			v_cnt = cnt;
			v_rel = rel;
			v_rr = 1.0f / rel;
			l_val = lv; r_val = rv;
			vib_set (lv, rv);
		}

		private void vib_set(float lv, float rv) {
			GamePad.SetVibration (id, lv, rv);
		}
	}
}
