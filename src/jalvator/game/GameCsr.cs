/*
 * A pause-menu cursor: init binds the item array and sets a vertical range of that many rows, and
 * update returns the chosen item's id when A is pressed, or on up or down moves past items whose
 * flag is false and plays the cursor sound.
 */
using jalvator.easy;

namespace jalvator.game
{
    //------------------------------------------------------------------
    // ポーズメニューのカーソル
    //------------------------------------------------------------------
    public class GameCsr : TextMenu.Csr
    {
        private TextMenu.Item[]  menu;
        private EasyPad          pad;
        private EasySound        snd;

        public GameCsr(AppBaseParam p) : base(p)
        {
            pad = p.pad;
            snd = p.snd;
        }

        public void init(TextMenu.Item[] menu, float x, float y)
        {
            this.menu = menu;
            init(x, y, 0, 1, menu.Length);
        }

        // 選んだメニューID（選択なしは -1）
        public new int update(int pt)
        {
            int rt = -1;
            if(pad.checkTrigger(EASYPAD.A)) {
                rt = menu[getNum()].id;
            }
            else if(pad.checkTrigger(EASYPAD.DOWN)) {
                move(1);
            }
            else if(pad.checkTrigger(EASYPAD.UP)) {
                move(-1);
            }
            base.update(pt);
            return rt;
        }

        private void move(int dir)
        {
            // At least one item must have its flag set, or this loop does not end.
            while(!menu[moveY(dir)].flag) {
            }
            snd.playSE(SE_NO.CSR_MOVE);
        }
    }
}
