/*
 * Shows the online ranking for one game mode and lets the player scroll it, filter it to friends,
 * or request a network update. open selects the ranking and copies it into local arrays through
 * loadrank. reset then rebuilds the control line and the list for the current Mode. exec moves
 * between fade-in, display, update and fade-out. DispList draws the rows through a scroll offset,
 * fading rows near the visible band's edges. A second, flashing copy of the player's own row is
 * drawn in a separate additive batch.
 */
namespace jalvator.game
{
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Microsoft.Xna.Framework.GamerServices;
	using jalvator.easy;

	// RankNetView
	public class AppRankN : AppBase
	{
		const float POS_TITLE_X = 256;
		const float POS_TITLE_Y = 32;
		const float POS_MODE_X = 304;
		const float POS_MODE_Y = 68;
		const float POS_ITEM_X = 544;
		const float POS_ITEM_Y = 116;
		const float POS_CTRL_X = 32;
		const float POS_CTRL_Y = 672;
		const int SPEED_MAX = 120;
		const int SPEED_CNT = 20;
		const int TIME_OUT = 2000;

		enum TASK {
			WHITEIN, DISPLAY, UPDATE, WHITEOUT
		}

		enum Mode {
			all, friend, update 
		}

		protected struct Disprec
		{
			public int rank;
			public string name;
			public int score;
			public int chain;
			public int wave;
		}

		/// <summary>
		/// Row layout: the list starts at y 192 with 38 pixels per row, and the visible band runs
		/// from 192 to 588.
		/// </summary>
		class DispList : EasySpriteTextManager
		{
			const float POS_RANK = 96;
			const float POS_NAME = 192;
			const float POS_SCORE = 672;
			const float POS_CHAIN = 992;
			const float POS_WAVE = 1120;
			const float POS_LIST_Y = (192);

			const float POS_LINE_Y = 38;
			const float POS_END_Y = 20;

			const int AREA_SIZE = 428;
			const int POS_AREA_TOP = (192);
			const int POS_AREA_BTM = 588;

			const float POS_WAIT_X = 512;
			const float POS_WAIT_Y = 320;

			float size;
			float pos_y;
			float tag_y;
			EasySpriteTextManager flash;
			int alpha;

			// initialize
			public DispList(AppBaseParam p)
				: base(p.spb, p.sptex, 0.06f)
			{
				// Flash copies sit on layer 0.05 against 0.06 for the normal rows and are drawn by
				// drawFlash in their own batch.
				flash = new EasySpriteTextManager(p.spb, p.sptex, 0.05f);
			}

			// rewrite
			public void reset(Disprec[] recs, int max, int rank)
			{
				init(31);
				flash.init(33);
				tag_y = 0;
				// Rebuilds all rows from recs[0..max). Row i sits at y = 192 + 38*i, and only row
				// index rank also gets a flash copy.
				float y = POS_LIST_Y;
				Disprec rc;
				for (int i = 0; i < max; i++) {
					rc = recs[i];
					setTexture(33);
					addNum(POS_RANK, y, rc.rank, 2);
					setTexture(31);
					addText(POS_NAME, y, rc.name);
					addNum(POS_SCORE, y, rc.score, 8);
					addNum(POS_CHAIN, y, rc.chain, 2);
					addNum(POS_WAVE, y, rc.wave, 3);
					if (i == rank) {
						flash.addNum(POS_RANK, y, rc.rank, 2);
						flash.addText(POS_NAME, y, rc.name);
						flash.addNum(POS_SCORE, y, rc.score, 8);
						flash.addNum(POS_CHAIN, y, rc.chain, 2);
						flash.addNum(POS_WAVE, y, rc.wave, 3);
						// Scroll offset that brings this row to the top of the list, e.g. row 10
						// at y 572 gives -380; it stays 0 when rank matches no row.
						tag_y = POS_LIST_Y - y;
					}
					y += POS_LINE_Y;
				}
				y += POS_END_Y;
				// Content height used for scroll limits, e.g. 20 rows end at y 952, plus 20 gives
				// 972, so size = 972-192-38 = 742. The scroll offset then ranges from 428-742 =
				// -314 up to 0. With few rows size is raised to 428, so the only valid offset is
				// 0.
				size = y - POS_LIST_Y - POS_LINE_Y;
				if (size < AREA_SIZE) {
					size = AREA_SIZE;
				}
				pos_y = 0;
				alpha = 0;
				draw_record();
				draw_flash();
			}

			// reset of message
			public void reset(bool f)
			{
				init(31);
				flash.init(31);
				if (f) {
					// Message shown instead of rows while an update runs; the text depends on
					// whether repeated updating is on.
					flash.addText(POS_WAIT_X, POS_WAIT_Y, "REPEAT UPDATE");
				}
				else {
					flash.addText(POS_WAIT_X, POS_WAIT_Y, "WAITING...");
				}
				alpha = 0;
				draw_flash();
			}

			// update
			public void update(int time)
			{
				// bt cycles 0..511 every 1024 time units. alpha runs 256..511 and then 255..0, so
				// alpha & 255 in draw_flash rises 0..255 and falls back, e.g. time 300 gives bt
				// 150 and a flash factor of 150.
				int bt = (time >> 1) & 511;
				alpha = (bt < 256) ? 256 + bt : 511 - bt;
				draw_flash();
			}

			// jump to own record
			public void jump()
			{
				pos_y = tag_y;
				// tag_y is never positive, so only the lower limit needs clamping.
				if (pos_y < (AREA_SIZE - size)) {
					pos_y = (AREA_SIZE - size);
				}
				scroll(0, pos_y);
				draw_record();
				flash.scroll(0, pos_y);
				draw_flash();
			}

			// jump to the top of record
			public void jumpTop()
			{
				pos_y = 0;
				if (pos_y < (AREA_SIZE - size)) {
					pos_y = (AREA_SIZE - size);
				}
				scroll(0, pos_y);
				draw_record();
				flash.scroll(0, pos_y);
				draw_flash();
			}

			// jump to the end of record
			public void jumpEnd()
			{
				// Lowest valid offset, which shows the last rows at the bottom of the band.
				pos_y = (AREA_SIZE - size);
				scroll(0, pos_y);
				draw_record();
				flash.scroll(0, pos_y);
				draw_flash();
			}

			// scroll record list
			public bool move(int dir)
			{
				bool f = false;
				float y = pos_y + dir;
				// Offsets stay within [AREA_SIZE - size, 0]; returns true when either limit
				// clamped the move.
				if (y > 0) {
					y = 0;
					f = true;
				}
				else if (y < (AREA_SIZE - size)) {
					y = (AREA_SIZE - size);
					f = true;
				}
				pos_y = y;
				scroll(0, pos_y);
				draw_record();
				flash.scroll(0, pos_y);
				draw_flash();
				return f;
			}

			// fade out records outside the display area
			private void draw_record()
			{
				int alp;
				int ps;
				foreach (EasySpriteText text in texts) {
					alp = 255;
					// Fading is judged from the first cell's y. Above the band the alpha drops by
					// 4 per pixel, e.g. y 150 gives 255-168 = 87, and at y 128 or above the row is
					// hidden. Below 588 it fades the same way.
					ps = (int)text.cells[0].pos.Y;
					if (ps < POS_AREA_TOP) {
						alp += ((ps - POS_AREA_TOP) << 2);
						if (alp < 0) {
							alp = 0;
						}
					}
					else if (ps > POS_AREA_BTM) {
						alp += ((POS_AREA_BTM - ps) << 2);
						if (alp < 0) {
							alp = 0;
						}
					}
					if (alp > 0) {
						text.changeAlpha(alp);
						text.display_enable = true;
					}
					else {
						text.display_enable = false;
					}
				}
			}

			// set flash alpha with fade outside the display area
			private void draw_flash()
			{
				int alp;
				int ps;
				foreach (EasySpriteText text in flash.texts) {
					alp = 255;
					ps = (int)text.cells[0].pos.Y;
					if (ps < POS_AREA_TOP) {
						alp += ((ps - POS_AREA_TOP) << 2);
						if (alp < 0) {
							alp = 0;
						}
					}
					else if (ps > POS_AREA_BTM) {
						alp += ((POS_AREA_BTM - ps) << 2);
						if (alp < 0) {
							alp = 0;
						}
					}
					// Edge fade times the pulsing factor from update, scaled by 1/256; e.g. alp
					// 255 and factor 150 give 149.
					text.changeAlpha(alp * (alpha & 255) >> 8);
				}
			}

			// draw
			public override void draw()
			{
				foreach (EasySpriteText tex in texts) {
					if (tex.display_enable) {
						tex.draw();
					}
				}
			}

			// draw flash
			public void drawFlash()
			{
				flash.draw();
			}
		}

		/// <summary>
		/// Indexed by the open parameter, so that parameter must be 0..2.
		/// </summary>
		private string[] rankmode = {
			"--- ANCESTOR GAME ---",
			"--- MONO SHOT GAME ---",
			"--- STANDARD GAME ---"
		};
		/// <summary>
		/// Indexed by (int)mode, so the order follows the Mode enum; ctrlmodeA is used instead when
		/// auto_mode is set.
		/// </summary>
		private string[] ctrlmodeS = {
			"\x84\x85:SCROLL \x82:FRIEND \x83:UPDATE \x80:MY SCORE",
			"\x84\x85:SCROLL \x82:NO FILTER \x80:MY SCORE",
			"\x81:STOP"
		};
		private string[] ctrlmodeA = {
			" \x84\x85:SCROLL \x82:FRIEND \x80:MY SCORE",
			" \x84\x85:SCROLL \x82:NO FILTER \x80:MY SCORE",
			"\x81:STOP"
		};

		TASK task;
		Mode mode;
		bool auto_mode;
		bool rep_mode;

		EasySpriteBG bg;
		EasySpriteTextManager texta;
		EasySpriteText textc;
		DispList list;

		// variables
		private int scl_speed;
		private int scl_cnt;
		private Disprec[] allrec;
		private int all_rank;
		private int all_max;
		private string user_id;
		private Disprec[] frirec;
		private int fri_rank;
		private int fri_max;
		private FriendCollection friends;

		// ranking manager
		public RankMgrNet rank;

		// constructor
		public AppRankN(AppBaseParam prm)
			: base(prm)
		{
			bg = new EasySpriteBG(prm.spb, prm.cont, 3);
			bg.load("sprite\\bg_ranknet0");
			bg.load("sprite\\bg_ranknet1");
			bg.load("sprite\\bg_ranknet2");

			texta = new EasySpriteTextManager(prm.spb, prm.sptex, 0.06f);
			textc = new EasySpriteText(prm.spb, prm.sptex);
			textc.init(30, new Vector2(POS_CTRL_X, POS_CTRL_Y), 0.06f);

			list = new DispList(prm);

			// Fixed 1000-entry buffers that loadrank fills from the current ranking cell.
			allrec = new Disprec[1000];
			frirec = new Disprec[1000];
		}

		// open
		protected override void open(int param)
		{
			// mode setting
			rank.select(param);

			// load of ranking
			loadrank();

			// draw
			bg.setTex(param);
			scboard.disp(false);

			auto_mode = (rank.net_mode == RankMgrNet.UPDATEMODE.AUTO);
			rep_mode = false;

			mode = Mode.all;
			texta.init(33);
			texta.addText(POS_TITLE_X, POS_TITLE_Y, "<<<< ONLINE RANKING >>>>");
			texta.addText(POS_ITEM_X, POS_ITEM_Y, "NAME   SCORE  CH  WAV");
			texta.setTexture(32);
			// Odd parameters shift the mode title 16 pixels left.
			texta.addText(POS_MODE_X - ((param & 1) << 4), POS_MODE_Y, rankmode[param]);

			// reset
			reset();

			// task
			fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
			task = TASK.WHITEIN;
		}

		// load mode
		private void loadrank()
		{
			// The name match below is case-sensitive; if several records match, the last one wins
			// as all_rank.
			user_id = guide.getGamertag();

			all_rank = -1;
			fri_rank = -1;
			RankCellNet rnk = rank.getCell();
			all_max = rnk.count;
			RankCellBase.Record[] rec = rnk.record;
			for (int i = 0; i < all_max; i++) {
				// Ranks are 1-based positions in the downloaded order.
				allrec[i].rank = i + 1;
				allrec[i].name = rec[i].name;
				allrec[i].score = rec[i].score;
				allrec[i].chain = rec[i].chain;
				allrec[i].wave = rec[i].wave;
				if (string.Compare(user_id, allrec[i].name) == 0) {
					all_rank = i;
				}
			}

			fri_max = 0;
			friends = guide.getFreiends();
			// Without a friend collection the friend view holds only the player's own record, or
			// nothing when it was not found.
			if (friends == null) {
				if (all_rank >= 0) {
					frirec[0] = allrec[all_rank];
					fri_max = 1;
					fri_rank = 0;
				}
				return;
			}
			else {
				// pick own record and friends from all records
				for (int i = 0; i < all_max; i++) {
					// Keeps ranking order; fri_rank is the player's index inside this filtered
					// list. Disprec is a struct, so each assignment copies the record.
					if (i == all_rank) {
						fri_rank = fri_max;
						frirec[fri_max++] = allrec[i];
					}
					else {
						string name = allrec[i].name;
						foreach (FriendGamer fg in friends) {
							if (string.Compare(name, fg.Gamertag) == 0) {
								frirec[fri_max++] = allrec[i];
								break;
							}
						}
					}
				}
			}

			// return memory
			friends = null;
		}

		// reset
		private void reset()
		{
			textc.clear();
			if (auto_mode) {
				textc.drawText(ctrlmodeA[(int)mode]);
			}
			else {
				textc.drawText(ctrlmodeS[(int)mode]);
			}
			switch (mode) {
			case Mode.all:
				list.reset(allrec, all_max, all_rank);
				break;
			case Mode.friend:
				list.reset(frirec, fri_max, fri_rank);
				break;
			case Mode.update:
				list.reset(rep_mode);
				break;
			}
			// Any rebuild also drops the scroll acceleration back to its start.
			scl_speed = 1;
			scl_cnt = 0;
		}

		// exec
		public override APP_RESULT exec()
		{
			switch (task) {

			// white-in
			case TASK.WHITEIN:
				if (!fade.isBusy()) {
					task = TASK.DISPLAY;
				}
				break;

			// control
			case TASK.DISPLAY:
				exec_display();
				break;

			// update
			case TASK.UPDATE:
				exec_update();
				break;

			// white-out
			case TASK.WHITEOUT:
				if (!fade.isBusy()) {
					return appChange(APP_CALL.TITLE, (int)AppTitle.PARAM.RANK);
				}
				break;
			}

			// end
			return APP_RESULT.EXEC;
		}

		// control of searching mode
		private void exec_display()
		{
			// end
			if (pad.checkTrigger(EASYPAD.CANCEL)) {
				snd.playSE(SE_NO.DECIDE);
				fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
				task = TASK.WHITEOUT;
			}
			else if (rep_mode) {
				init_update();
			}
			else if (pad.checkTrigger(EASYPAD.X)) {
				mode = (mode == Mode.all) ? Mode.friend : Mode.all;
				reset();
			}
			else if (pad.checkTrigger(EASYPAD.Y)) {
				// updata mode unless auto mode
				if (!auto_mode) {
					// countinuous update (R, RIGHT, X and A held)
					bool rep = pad.checkButton(EASYPAD.R);
					rep &= pad.checkButton(EASYPAD.RIGHT);
					rep &= pad.checkButton(EASYPAD.X);
					rep_mode = rep & pad.checkButton(EASYPAD.A);
					init_update();
				}
			}
			else if (pad.checkTrigger(EASYPAD.A)) {
				// jump to own record
				list.jump();
			}
			else if (pad.checkTrigger(EASYPAD.L)) {
				// jump to the top of record
				list.jumpTop();
			}
			else if (pad.checkTrigger(EASYPAD.R)) {
				// jump to the end of record
				list.jumpEnd();
			}
			else {
				// scrooling
				int dir = 0;
				// Down overrides Up when both are held.
				if (pad.checkButton(EASYPAD.UP)) {
					dir = scl_speed;
				}
				if (pad.checkButton(EASYPAD.DOWN)) {
					dir = -scl_speed;
				}
				if (dir != 0) {
					list.move(dir);
					scl_cnt++;
					// Speed grows by 1 for every 21 frames of continuous scrolling and is capped
					// at 120; releasing both keys resets it to 1.
					if (scl_cnt > SPEED_CNT) {
						scl_cnt = 0;
						scl_speed++;
						if (scl_speed > SPEED_MAX)
							scl_speed = SPEED_MAX;
					}
				}
				else {
					scl_cnt = 0;
					scl_speed = 1;
				}
			}

			// list update
			list.update(time_total);
		}

		// start update
		private void init_update()
		{
			// If netStart returns false the screen stays in DISPLAY with the current list.
			if (rank.netStart()) {
				task = TASK.UPDATE;
				mode = Mode.update;
				reset();
			}
		}

		// control of update mode
		private void exec_update()
		{
			switch (rank.netCheck()) {
			case RankMgrNet.RESULT.BUSY:
				// stop on push B-Button
				if (pad.checkTrigger(EASYPAD.CANCEL)) {
					// After netStop the loop keeps polling until netCheck reports STOP, which
					// returns to the full list.
					rank.netStop();
					rep_mode = false;
				}
				break;
			case RankMgrNet.RESULT.OK:
				// Only a successful result reloads the arrays; STOP shows the data held before the
				// update.
				loadrank();
				task = TASK.DISPLAY;
				mode = Mode.all;
				reset();
				return;
			case RankMgrNet.RESULT.STOP:
				task = TASK.DISPLAY;
				mode = Mode.all;
				reset();
				return;
			case RankMgrNet.RESULT.NOCON:
			case RankMgrNet.RESULT.ERROR:
				// Connection failures and errors restart the request and keep the screen in
				// UPDATE.
				rank.netStart();
				break;
			}
			// flash
			list.update(time_total);
		}

		// BG drawing
		public override void drawBG()
		{
			bg.draw();
        }

		// Sprit drawing
		public override void drawSpriteAlpha()
		{
			texta.draw();
			textc.draw();
			list.draw();
		}

		// draw objects which can't draw at sort mode
		public override void drawOther()
		{
			// The flash rows are drawn in their own additive batch, outside the alpha-sorted pass.
			spriteBatch.Begin(SpriteSortMode.BackToFront, BlendState.Additive);
			list.drawFlash();
			spriteBatch.End();
		}
	}
}
