/*
 * Runs the credits screen as a state machine that exec steps once per frame. It fades in, pauses,
 * then auto-scrolls the credit text and reverses at each end with a pause. B or Back fades out to
 * the title menu. Holding Up or Down moves the text by hand and switches to FREE, where
 * auto-scrolling no longer resumes.
 */
namespace jalvator.game
{
	using jalvator.easy;

	// CreditView
	public class AppCredit : AppBase
	{
		const int TIME_WAIT = 2000;
		const int TIME_STOP = 5000;
		const int TIME_REVS = 2000;
		const int SPEED_AUTO = 1;
		const int SPEED_FREE = 4;

		enum TASK {
			WHITEIN, UPDATE, WAIT, SCROLL, FREE, WHITEOUT
		}

		EasySpriteBG bg;
		CreditText ctxt;
		CreditBlink btxt;
		TASK task;

		int dir;
		int time;

		public AppCredit(AppBaseParam prm)
			: base(prm)
		{
			bg = new EasySpriteBG(prm.spb, prm.cont, 1);
			bg.load("sprite\\bg_title");
			bg.setTex(0);

			ctxt = new CreditText(prm);
			btxt = new CreditBlink(prm);
		}

		protected override void open(int param)
		{
			scboard.disp(false);
			ctxt.reset();
			fade.setMode(SPRITEFADE_EFFECT.WHITEIN);
			task = TASK.WHITEIN;
			// Scrolling starts in the negative direction; the sign flips each time ctxt.move
			// reports an end.
			dir = -1;
		}

		public override void drawBG()
		{
			bg.draw();
		}

		public override void drawSpriteAlpha()
		{
			btxt.draw();
			ctxt.draw();
		}

		public override APP_RESULT exec()
		{
			switch (task) {
			case TASK.WHITEIN:
				if (!fade.isBusy()) {
					task = TASK.WAIT;
					time = time_total + TIME_WAIT;
				}
				break;
			case TASK.WAIT:
				exec_wait();
				break;
			case TASK.SCROLL:
				exec_scroll();
				break;
			case TASK.FREE:
				exec_press();
				break;
			case TASK.WHITEOUT:
				if (!fade.isBusy()) {
					return appChange(APP_CALL.TITLE, (int)AppTitle.PARAM.MENU);
				}
				break;
			}

			// Runs in every state, including during the fades.
			btxt.update(time_total);

			return APP_RESULT.EXEC;
		}

		void exec_wait()
		{
			// Input is checked first; the pause timer is tested only when no key took over the
			// state.
			if (exec_press()) {
				if (time_total >= time) {
					task = TASK.SCROLL;
				}
			}
		}

		void exec_scroll()
		{
			if (exec_press()) {
				if (ctxt.move(dir)) {
					dir = -dir;
					// Pause length depends on the new direction: going from -1 to 1 waits
					// TIME_WAIT, and going from 1 back to -1 waits TIME_STOP.
					time = time_total + ((dir < 0) ? TIME_STOP : TIME_WAIT);
					task = TASK.WAIT;
				}
			}
		}

		bool exec_press()
		{
			if (pad.checkTrigger(EASYPAD.B) || pad.checkTrigger(EASYPAD.BACK)) {
				snd.playSE(SE_NO.CANCEL);
				fade.setMode(SPRITEFADE_EFFECT.WHITEOUT);
				task = TASK.WHITEOUT;
			}
			else {
				if (pad.checkButton(EASYPAD.UP)) {
					ctxt.move(SPEED_FREE);
					task = TASK.FREE;
				}
				if (pad.checkButton(EASYPAD.DOWN)) {
					ctxt.move(-SPEED_FREE);
					task = TASK.FREE;
				}
			}
			// True only when no input moved the task to FREE or WHITEOUT, and also false while
			// already in FREE, which stops the callers' auto logic.
			return (task != TASK.FREE && task != TASK.WHITEOUT);
		}
	}
}
