/*
 * Runs the award gallery screen: a two-row grid of 16 award icons, a blinking cursor, and name and
 * description sprites for the icon under the cursor. open prepares the screen and starts a white
 * fade-in. exec then moves through WHITEIN, UPDATE and WHITEOUT each frame, waiting for the fade
 * between steps, and changes to the title menu once the fade-out ends. In UPDATE the cursor
 * responds to the pad and the text follows the selected icon. All sprites share the award texture
 * set and pick their frames by fixed indices.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using jalvator.easy;

namespace jalvator.game {
	public class AppAward : AppBase {
		/// <summary>
		/// Icons sit on a grid that starts at this position, with one ICON_SIZE step between
		/// neighbours in each direction.
		/// </summary>
		protected const float ICON_POS_X = 168;
		protected const float ICON_POS_Y = 304;
		protected const float ICON_SIZE_X = 136;
		protected const float ICON_SIZE_Y = 136;
		protected const float TEXT_POS_X = 96;
		protected const float TEXT_POS_Y = 544;
		protected const float INDEX_POS_X = 256;
		protected const float INDEX_POS_Y = 624;
		protected const float NAME_POS_X = 608;
		protected const float NAME_POS_Y = 560;
		protected const float MEAN_POS_X = 848;
		protected const float MEAN_POS_Y = 640;

		enum TASK { WHITEIN, UPDATE, WHITEOUT }

		TASK task = TASK.WHITEIN;

		EasySpriteBG bg;
		Icon[] icons;
		Cursol csr;
		Index index;
		Name name;
		Mean mean;

		public AppAward(AppBaseParam prm) : base (prm) {
			bg = new EasySpriteBG (prm.spb, prm.cont, 1);
			bg.load("sprite\\bg_award");
			bg.setTex(0);

			csr = new Cursol (prm.spb, award.texs);
			icons = new Icon[16];
			for(int n = 0; n < 16; n++) {
				icons[n] = new Icon (prm.spb, award.texs, n);
			}
			index = new Index (prm.spb, award.texs);
			name = new Name (prm.spb, award.texs);
			mean = new Mean (prm.spb, award.texs);
		}

		protected override void open(int param) {
			scboard.disp(false);
			// The all-awards item is unlocked here, before the icons read their states, so its
			// icon already shows the new state.
			if(award.isLastUnlock()) {
				award.unlock(Award.ItemNo.ALLAWARD, Award.UnlockPos.UC);
			}
			for(int n = 0; n < icons.Length; n++) {
				icons[n].set(award.getStat((Award.ItemNo)n));
			}
			csr.reset();
			name.set(0);
			mean.set (0, award.getStat(Award.ItemNo.STANDARD));

			fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
			task = TASK.WHITEIN;
		}

		public override APP_RESULT exec() {
			switch(task) {
			case TASK.WHITEIN:
				if(!fade.isBusy()) task = TASK.UPDATE;
				break;
			case TASK.UPDATE:
				exec_update();
				break;
			case TASK.WHITEOUT:
				// Returns to the title screen in its menu state once the fade-out has finished.
				if(!fade.isBusy()) return appChange (APP_CALL.TITLE, (int)AppTitle.PARAM.MENU);
				break;
			}
			return APP_RESULT.EXEC;
		}

		private void exec_update() {
			//	終了
			if(pad.checkTrigger(EASYPAD.CANCEL)) {
				fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
				task = TASK.WHITEOUT;
				return;
			}

			//	カーソルの動作
			csr.update(time_total);
			if(pad.checkTrigger (EASYPAD.LEFT)) {
				csr.move (0);
				snd.playSE (SE_NO.CSR_MOVE);
			}
			if(pad.checkTrigger (EASYPAD.RIGHT)) {
				csr.move (1);
				snd.playSE (SE_NO.CSR_MOVE);
			}
			// Up and down both pass 2, which toggles between the two rows, so either one switches
			// to the other row.
			if(pad.checkTrigger (EASYPAD.UP)) {
				csr.move (2);
				snd.playSE (SE_NO.CSR_MOVE);
			}
			if(pad.checkTrigger (EASYPAD.DOWN)) {
				csr.move (2);
				snd.playSE (SE_NO.CSR_MOVE);
			}
			// no is 16 for a secret award, so a secret entry shows text entry 16 instead of its
			// own.
			int no = icons[csr.no].no;

			//	テキストの更新
			name.set(no);
			mean.set(no, award.getStat((Award.ItemNo)no));
		}

		public override void drawBG() {
			bg.draw();
		}

		public override void drawSpriteAlpha() {
			foreach(Icon icon in icons) icon.draw();
			index.draw();
			name.draw();
			mean.draw();
		}

		public override void drawOther() {
			// The cursor is drawn in a batch of its own, after the other sprites, with
			// non-premultiplied alpha blending.
			spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
			csr.draw();
			spriteBatch.End();
		}

		protected class Icon : EasySprite {
			int id;
			public int no;

			public Icon(SpriteBatch spb, EasySpriteTexture tex, int n) : base(spb, tex, 0.2f) {
				id = n;
				// Eight icons per row: id 9 lands at column 1, row 1, which is position (304,
				// 440).
				pos.X = ICON_POS_X + ICON_SIZE_X * (id % 8);
				pos.Y = ICON_POS_Y + ICON_SIZE_Y * (id / 8);
			}

			/// <summary>
			/// A free award shows its own frame 16 + id at full brightness. A locked award shows
			/// the same frame dimmed to 96. A secret award shows the shared frame 32, dimmed, and
			/// sets no to 16.
			/// </summary>
			public void set(Award.ItemStat s) {
				no = id;
				switch(s) {
				case Award.ItemStat.FREE:
					setTex(16 + id, 0);
					setGray(255);
					break;
				case Award.ItemStat.LOCK:
					setTex(16 + id, 0);
					setGray(96);
					break;
				case Award.ItemStat.SECRET:
					setTex(32, 0);
					setGray(96);
					no = 16;
					break;
				}
			}
		}

		protected class Cursol : EasySprite {
			public int no;
			public int pos_x;
			public int pos_y;

			public Cursol(SpriteBatch spb, EasySpriteTexture tex) : base(spb, tex, 0.1f) {
				setTex (33, 0);
			}

			public void reset() {
				no = 0;
				pos_x = 0;
				pos_y = 0;
				pos.X = ICON_POS_X + ICON_SIZE_X * pos_x;
				pos.Y = ICON_POS_Y + ICON_SIZE_Y * pos_y;
			}

			/// <summary>
			/// Pulses the cursor over a 512-tick cycle of time_total: full 255 for 128 ticks,
			/// fading down to 128, holding there, then rising back. Example: t = 200 gives tt =
			/// 200, so the shade is 255 - 72 = 183.
			/// </summary>
			public void update(int t) {
				int tt = t & 511;
				if(tt < 128) tt = 255;
				else if(tt < 256) tt = 255 - (tt - 128);
				else if(tt < 384) tt = 128;
				else tt = 128 + (tt - 384);

				setColor(255, (byte)tt, (byte)tt, (byte)tt);
			}

			/// <summary>
			/// d 0 and 1 step left and right, wrapping across the eight columns; any other value
			/// flips pos_y between 0 and 1. no then becomes the grid index; for example, column 3
			/// on row 1 gives 11.
			/// </summary>
			public void move(int d) {
				switch(d) {
				case 0:
					pos_x -= 1;
					if(pos_x < 0) pos_x = 7;
					break;
				case 1:
					pos_x += 1;
					if(pos_x > 7) pos_x = 0;
					break;
				default:
					pos_y ^= 1;
					break;
				}
				no = pos_x + pos_y * 8;
				pos.X = ICON_POS_X + ICON_SIZE_X * pos_x;
				pos.Y = ICON_POS_Y + ICON_SIZE_Y * pos_y;
			}
		}

		protected class Index : EasySprite {

			public Index(SpriteBatch spb, EasySpriteTexture tex) : base(spb, tex, 0.2f) {
				setTex (35, 0);
				pos.X = INDEX_POS_X; pos.Y = INDEX_POS_Y;
			}
		}

		protected class Name : EasySprite {

			public Name(SpriteBatch spb, EasySpriteTexture tex) : base(spb, tex, 0.2f) {
				setTex (36, 0);
				pos.X = NAME_POS_X; pos.Y = NAME_POS_Y;
			}

			public void set(int no) {
				setChr (no);
			}

		}

		protected class Mean : EasySprite {

			public Mean(SpriteBatch spb, EasySpriteTexture tex) : base(spb, tex, 0.2f) {
				setTex (37, 0);
				pos.X = MEAN_POS_X; pos.Y = MEAN_POS_Y;
			}

			public void _set(int no) {
				setChr (no);
			}

			/// <summary>
			/// The description is shown at full brightness only for free awards and is dimmed to
			/// 128 otherwise.
			/// </summary>
			public void set(int no, Award.ItemStat s) {
				setChr (no);
				if(s == Award.ItemStat.FREE) setGray(255);
				else setGray(128);
			}
		}
	}
}
