/*
 * Tracks the game's award items: which are unlocked, which start hidden as secrets, and a progress
 * counter for each, kept in an EasyStorage save file. Game code raises counters with incCount and
 * calls unlock when a goal is met. unlock marks the data dirty, queues an on-screen banner and
 * plays a sound. The nested IO class holds the same ItemCell array: it copies the array into the
 * file on save and overwrites it after a validated load, both as polled tasks driven by update.
 * Callers run update every frame, call flush to request a save, and poll isBusy while loading and
 * isExit before quitting.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using jalvator.easy;

namespace jalvator.game
{
    public class Award
    {
        /// <summary>
        /// Indices into the Texture slot table, and the load calls in the Texture constructor
        /// follow this same order. Because of that, icon_f00..icon_f15 line up with ItemNo values
        /// 0..15, so an item number can be used directly as a texture index. max (38) is the slot
        /// count.
        /// </summary>
        public enum TextureNO
        {
            icon_f00 = 0,
            icon_f01,
            icon_f02,
            icon_f03,
            icon_f04,
            icon_f05,
            icon_f06,
            icon_f07,
            icon_f08,
            icon_f09,
            icon_f10,
            icon_f11,
            icon_f12,
            icon_f13,
            icon_f14,
            icon_f15,
            icon_l00,
            icon_l01,
            icon_l02,
            icon_l03,
            icon_l04,
            icon_l05,
            icon_l06,
            icon_l07,
            icon_l08,
            icon_l09,
            icon_l10,
            icon_l11,
            icon_l12,
            icon_l13,
            icon_l14,
            icon_l15,
            icon_scr,
            csr,
            unlock,
            index,
            name,
            mean,
            max,
        }
        /// <summary>
        /// This order is also the record order in the save file and the bit position used by
        /// SECRET_FLAG, so inserting or reordering entries changes how saved data is read and which
        /// icon each item shows. MAX is 16 and sizes every per-item array.
        /// </summary>
        public enum ItemNo
        {
            STANDARD = 0,       // standard ... 最初から解放
            BGM1,               // bgm1
            BGM2,               // bgm2
            BGM3,               // bgm3
            BGM4,               // bgm4
            BGM5,               // bgm5

            BOSS2,              // ボス2（ラウンド2）でゲームオーバー
            MAXCHAIN1,          // マクロチェイン1000達成
            MAXCHAIN2,          // マクロチェイン2000達成
            MAXCHAIN3,          // マクロチェイン3000達成
            HIT1,               // ボスの累積ヒット100達成
            HIT2,               // ボスの累積ヒット1000達成
            BOSS100,            // boss to 100
            LASTCLR,            // ゲームクリア
            SBONUS,             // シークレットボーナス
            ALLAWARD,           // 全アワード解放

            MAX,
        }
        /// <summary>
        /// Returned by getStat: FREE when unlocked, SECRET when hidden and still locked, LOCK
        /// otherwise.
        /// </summary>
        public enum ItemStat
        {
            FREE = 0,
            LOCK,
            SECRET,
        }
        /// <summary>
        /// UnlockDisplay.set ignores this value and always places the banner at the same centre-top
        /// point.
        /// </summary>
        public enum UnlockPos
        {
            UC = 0,
        }
        /// <summary>
        /// Per-item state shared by Award and IO; count only changes through incCount and a
        /// validated load, and is saved alongside the two flags.
        /// </summary>
        public struct ItemCell
        {
            public bool unlock;
            public bool secret;
            public int count;
        }

        /// <summary>
        /// Sprite depths; under SpriteSortMode.BackToFront a smaller depth is drawn in front, so
        /// the cursor and the icons sit over the frame at 1.0.
        /// </summary>
        public static class Layer
        {
            public const float Cursol = 0.1f;
            public const float Icon   = 0.2f;
            public const float Text   = 0.2f;
            public const float Frame  = 1.0f;
        }

        // 最初からシークレット扱いのアイテム
        private const int SECRET_FLAG = ((1 << (int)ItemNo.LASTCLR) | (1 << (int)ItemNo.SBONUS) | (1 << (int)ItemNo.ALLAWARD));

        /*************************************************************
         * テクスチャ
         *************************************************************/
        public class Texture : EasySpriteTexture
        {
            private EasySpriteTextureParam[] prm_iconl = new EasySpriteTextureParam[] {
                new EasySpriteTextureParam(128, 128, 4, 4),
                new EasySpriteTextureParam(128, 128, 1, 1),
            };

            /// <summary>
            /// Reserves TextureNO.max slots and loads 38 sheets in TextureNO order. The f icons are
            /// 64 px square and the l icons 128 px. The name and means sheets are split into 17
            /// cells, one more than the 16 items, and a cell is picked with setChr.
            /// </summary>
            public Texture(ContentManager Cont)
                : base(Cont, (int)TextureNO.max)
            {
                load("sprite\\sp_award_icon_f00", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f01", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f02", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f03", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f04", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f05", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f06", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f07", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f08", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f09", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f10", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f11", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f12", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f13", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f14", new Point(64, 64), 1, 1);
                load("sprite\\sp_award_icon_f15", new Point(64, 64), 1, 1);

                load("sprite\\sp_award_icon_l00", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l01", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l02", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l03", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l04", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l05", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l06", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l07", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l08", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l09", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l10", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l11", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l12", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l13", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l14", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_l15", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_icon_scr", new Point(128, 128), 1, 1);
                load("sprite\\sp_award_csr"     , new Point(128, 128), 1, 1);

                load("sprite\\sp_award_unlock"  , new Point(512, 80), 1, 1);

                // Both language branches load sheets of identical sizes and cell counts, so the
                // slot layout is the same either way.
                if (AppMain.language == LANGUAGE.JP) {
                    load("sprite\\sp_award_index_j", new Point(320, 160), 1, 1);
                    load("sprite\\sp_award_name_j" , new Point(320, 32), 1, 17);
                    load("sprite\\sp_award_means_j", new Point(800, 128), 1, 17);
                }
                else {
                    load("sprite\\sp_award_index_e", new Point(320, 160), 1, 1);
                    load("sprite\\sp_award_name_e" , new Point(320, 32), 1, 17);
                    load("sprite\\sp_award_means_e", new Point(800, 128), 1, 17);
                }
            }
        }
        /*-------------------------------------------------
         * テクスチャ終了
         *-------------------------------------------------*/

        protected bool f_renew;
        /// <summary>
        /// Indexed by ItemNo. The same array object is handed to IO, so unpack writes land here
        /// directly.
        /// </summary>
        protected ItemCell[] items;
        protected UnlockDisplay disp;

        public Texture texs;    // 表示処理でも使用

        protected IO io;
        protected EasySound snd;

        /*-------------------------------------------
         * constructor
         *-------------------------------------------*/
        public Award(ContentManager cont, SpriteBatch spb, EasyStorage dev, EasySound snd)
        {
            this.snd = snd;
            items = new ItemCell[(int)ItemNo.MAX];
            for (int i = 0; i < (int)ItemNo.MAX; i++) {
                items[i] = new ItemCell();
                // Each cell starts locked with count 0; only the secret bit is set here. For
                // example, i = 14 (SBONUS) tests bit 1 << 14 of SECRET_FLAG and finds it set.
                if ((SECRET_FLAG & (1 << i)) != 0) {
                    items[i].secret = true;
                }
                else {
                    items[i].secret = false;
                }
            }

            // IO receives the array itself, so a later valid load overwrites these defaults in
            // place; if no valid file loads, the defaults remain.
            io = new IO(dev, items);

            texs = new Texture(cont);
            // The banner draws from the same texture set, using item numbers as icon and name
            // indices.
            disp = new UnlockDisplay(spb, texs);

            f_renew = false;
        }
        /*-------------------------------------------
        * 動作
        *-------------------------------------------*/
        public void update()
        {
            // Must run every frame: requested saves and load results only progress inside
            // io.update.
            io.update();
            disp.update();
        }

        public void draw()
        {
            disp.draw();
        }
        /*-------------------------------------------
        * ロード
        *-------------------------------------------*/
        public void load()
        {
            // Starts an asynchronous read; isBusy stays true until io.update sees the storage
            // callback's result.
            io.load();
        }

        public bool isBusy()
        {
            return io.isLoad();
        }

        /*-------------------------------------------
        * 書出し
        *-------------------------------------------*/
        public void flush()
        {
            // Saves only if something changed since the last flush. io.save just raises a request
            // flag, and the write starts on a later update.
            if (f_renew) {
                f_renew = false;
                io.save();
            }
        }
        /*-------------------------------------------
        * 終了確認
        *-------------------------------------------*/
        public bool isExit()
        {
            // False while a load or save runs or a save request is still pending, so after flush,
            // quit only once this returns true.
            return io.isExit();
        }

        /*-------------------------------------------
        * item情報参照
        *-------------------------------------------*/
        public ItemStat getStat(ItemNo no)
        {
            // Out-of-range numbers, including MAX, report SECRET instead of indexing the array.
            // unlock takes precedence over secret, so an unlocked secret item reports FREE.
            if (no >= ItemNo.MAX) {
                return ItemStat.SECRET;
            }

            ItemCell cell = items[(int)no];
            if (cell.unlock) {
                return ItemStat.FREE;
            }
            else if (cell.secret) {
                return ItemStat.SECRET;
            }
            return ItemStat.LOCK;
        }

        public bool checkUnlock(ItemNo no)
        {
            // Indexes the array directly, so no is expected to be below MAX.
            return items[(int)no].unlock;
        }

        /*-------------------------------------------
        * item情報更新
        *-------------------------------------------*/
        public bool incCount(ItemNo no, int max)
        {
            int n = (int)no;

            // Trial builds never count or unlock, so nothing changes and nothing is marked for
            // saving.
            if (AppMain.appType == SYSAPPTYPE.TRIAL) {
                return false;
            }
            // Counting stops once the item is unlocked, which also freezes the totals returned by
            // getTotalHit and getTotalBoss.
            if (items[n].unlock == true) {
                return false;
            }

            // Marks the data dirty even when count is already at max. Example: with max 100 and
            // count 99, the call raises count to 100 and returns true; further calls keep count at
            // 100 and keep returning true until unlock sets the item unlocked.
            f_renew = true;
            if (items[n].count < max) {
                items[n].count++;
            }

            return (items[n].count >= max);
        }

        /*-------------------------------------------
        * item UNLOCK 通知
        *-------------------------------------------*/
        public void unlock(ItemNo no, UnlockPos pos)
        {
            int n = (int)no;

            if (AppMain.appType == SYSAPPTYPE.TRIAL) {
                return;
            }
            // Repeat unlocks are ignored, so the banner, the sound and the dirty mark happen once
            // per item.
            if (items[n].unlock) {
                return;
            }
            items[n].unlock = true;
            disp.set(no, pos);
            f_renew = true;
            snd.playSE(SE_NO.AWARD);
        }

        public bool isLastUnlock()
        {
            // Counts unlocked cells and returns true only when exactly MAX - 1 (15) are unlocked;
            // with all 16 unlocked it returns false.
            int num = 0;

            foreach (ItemCell item in items) {
                if (item.unlock) {
                    num++;
                }
            }
            return (num == ((int)ItemNo.MAX - 1));
        }

        /*-------------------------------------------
        * エイリアス
        *-------------------------------------------*/
        public int getTotalHit()
        {
            // The running boss-hit total is HIT2's progress counter.
            return items[(int)ItemNo.HIT2].count;
        }
        public int getTotalBoss()
        {
            return items[(int)ItemNo.BOSS100].count;
        }

        /*-------------------------------------------
        * AWARD IO
        *-------------------------------------------*/
        protected class IO
        {
            /// <summary>
            /// Bit layout of Record.flag in the file. FLAG_MASK (3) is the largest valid value, so
            /// unpack rejects any flag outside 0..3.
            /// </summary>
            private const int FLAG_UNLOCK = (1 << 0);
            private const int FLAG_SECRET = (1 << 1);
            private const int FLAG_MASK   = (FLAG_UNLOCK | FLAG_SECRET);

            // ファイル属性情報
            private const string DATA_NAME = "Awards";
            private const string FILE_NAME = "award.data";

            /// <summary>
            /// Written by the storage callbacks and polled by load_exec and save_exec; BUSY means
            /// the callback has not reported yet.
            /// </summary>
            public enum Result
            {
                BUSY,
                OK,
                ERROR,
            }
            public struct Record
            {
                public int flag;
                public int count;
            }
            /// <summary>
            /// File layout in write order: title and name as BinaryWriter length-prefixed strings,
            /// MAX records of two Int32 each, then a UInt32 checksum.
            /// </summary>
            protected struct Savedata
            {
                public string title;
                public string name;
                public Record[] rec;
                public uint sum;
            }
            /// <summary>
            /// One task at a time: a load and a save never run together.
            /// </summary>
            protected enum Task
            {
                IDLE,
                LOAD,
                SAVE,
            }
            protected Task task;
            protected bool f_save;
            protected Result result;
            protected Savedata savedata;

            protected ItemCell[] items;
            protected EasyStorage dev;

            /*------------------------------------------------
             * constructor
             *------------------------------------------------*/
            public IO(EasyStorage dev, ItemCell[] items)
            {
                this.dev = dev;
                this.items = items;

                savedata = new Savedata();
                // Sized once to MAX and reused for every load and save.
                savedata.rec = new Record[(int)ItemNo.MAX];

                f_save = false;
                result = Result.OK;
                task = Task.IDLE;
            }

            /*------------------------------------------------
             * 動作(呼出し)
             *------------------------------------------------*/
            public void update()
            {
                // A pending save starts only from IDLE, so a request made during a load waits
                // until the load ends; the LOAD and SAVE branches only poll result.
                switch (task) {
                    case Task.IDLE:
                        if (f_save) {
                            save_init();
                        }
                        break;
                    case Task.LOAD:
                        load_exec();
                        break;
                    case Task.SAVE:
                        save_exec();
                        break;
                    default:
                        break;
                }
            }
            /*------------------------------------------------
             * 終了確認
             *------------------------------------------------*/
            public bool isExit()
            {
                if (task != Task.IDLE) {
                    return false;
                }
                if (f_save) {
                    return false;
                }
                return true;
            }

            /*------------------------------------------------
             * 読出し
             *------------------------------------------------*/
            public void load()
            {
                // BUSY is set before ReqLoad so that, if the callback runs during that call, its
                // OK or ERROR is not overwritten.
                result = Result.BUSY;
                dev.ReqLoad(FILE_NAME, load_data);
                task = Task.LOAD;
            }
            /*------------------------------------------------
             * 読出し動作
             *------------------------------------------------*/
            protected bool load_exec()
            {
                // Waits while BUSY. On OK it validates and applies the data, turning a failed
                // check into ERROR; on either outcome the task returns to IDLE. The return value
                // tells whether the load finished this call.
                switch (result) {
                    case Result.BUSY:
                        break;
                    case Result.OK:
                        if (unpack() == false) {
                            result = Result.ERROR;
                        }
                        task = Task.IDLE;
                        return true;
                    case Result.ERROR:
                        task = Task.IDLE;
                        return true;
                    default:
                        break;
                }
                return false;
            }
            /*------------------------------------------------*/
            private bool load_data(System.IO.Stream stream)
            {
                // A null stream marks ERROR and leaves items untouched.
                if (stream == null) {
                    result = Result.ERROR;
                    return false;
                }
                // Any read failure, such as a truncated file throwing EndOfStreamException, marks
                // ERROR. Values read before the failure stay in savedata, but load_exec never
                // unpacks them.
                try {
                    System.IO.BinaryReader br = new System.IO.BinaryReader(stream);

                    savedata.title = br.ReadString();
                    savedata.name  = br.ReadString();
                    for (int i = 0; i < (int)ItemNo.MAX; i++) {
                        savedata.rec[i].flag = br.ReadInt32();
                        savedata.rec[i].count = br.ReadInt32();
                    }
                    savedata.sum = br.ReadUInt32();
                }
                catch (System.Exception) {
                    result = Result.ERROR;
                    return false;
                }
                result = Result.OK;
                return true;
            }
            /*------------------------------------------------
             * 読出しデータ展開
             *------------------------------------------------*/
            protected bool unpack()
            {
                uint sum;
                int flag, count;

                // Every check runs before any item is changed, so a rejected file leaves the
                // in-memory items as they were.
                if (string.Compare("CHAIN CRUSHER", savedata.title) != 0) {
                    return false;
                }

                // The checksum is the plain uint sum of both string lengths and every flag and
                // count. Example: a 13-character title and the 6-character name give 19, and one
                // item with flag 3 and count 40 adds 43.
                sum = (uint)savedata.title.Length;

                if (string.Compare(DATA_NAME, savedata.name) != 0) {
                    return false;
                }

                sum += (uint)savedata.name.Length;

                for (int i = 0; i < (int)ItemNo.MAX; i++) {
                    // flag
                    flag = savedata.rec[i].flag;
                    // A negative flag, or bits beyond FLAG_MASK, rejects the whole file; counts
                    // only need to be non-negative.
                    if ((flag < 0) || (flag > FLAG_MASK)) {
                        return false;
                    }
                    sum += (uint)flag;

                    // count
                    count = savedata.rec[i].count;
                    if (count < 0) {
                        return false;
                    }
                    sum += (uint)count;
                }

                if (sum != savedata.sum) {
                    return false;
                }

                // PARAMを変更
                for (int i = 0; i < (int)ItemNo.MAX; i++) {
                    // The secret bit from the file replaces the constructor's SECRET_FLAG default.
                    items[i].unlock = ((savedata.rec[i].flag & FLAG_UNLOCK) == FLAG_UNLOCK);
                    items[i].secret = ((savedata.rec[i].flag & FLAG_SECRET) == FLAG_SECRET);
                    items[i].count = savedata.rec[i].count;
                }

                return true;
            }
            /*------------------------------------------------
             * 読出し完了確認
             *------------------------------------------------*/
            public bool isLoad()
            {
                return task == Task.LOAD;        // 期間はBUSY-OKの間
            }

            /*------------------------------------------------
             * 書出し
             *------------------------------------------------*/
            public void save()
            {
                // Only raises a flag, so several calls before the next update still produce one
                // write.
                f_save = true;
            }
            /*------------------------------------------------*/
            protected void save_init()
            {
                // Snapshots items first so the callback writes this frame's values. Clearing
                // f_save here lets a save requested while this one runs start after it finishes.
                save_make();
                dev.ReqSave(FILE_NAME, save_data);
                f_save = false;
                result = Result.BUSY;
                task = Task.SAVE;
            }
            /*------------------------------------------------
             * 書出し動作
             *------------------------------------------------*/
            protected bool save_exec()
            {
                // OK and ERROR both return to IDLE, so a failed write is not retried unless
                // another save is requested.
                switch (result) {
                    case Result.BUSY:
                        break;
                    case Result.OK:
                    case Result.ERROR:
                    default:
                        task = Task.IDLE;
                    return true;
                }
                return false;
            }
            /*------------------------------------------------
             * 書出しデータ作成
             *------------------------------------------------*/
            protected void save_make()
            {
                int flag;
                int count;
                uint sum;

                // Mirrors unpack: the same strings and the same uint sum. Both sides add in uint,
                // so wraparound on very large counts comes out the same, and a file written here
                // passes unpack's checks.
                savedata.title = "CHAIN CRUSHER";
                savedata.name = DATA_NAME;

                sum = (uint)savedata.title.Length;
                sum += (uint)savedata.name.Length;

                for (int i = 0; i < (int)ItemNo.MAX; i++) {
                    flag = (items[i].unlock ? FLAG_UNLOCK : 0);
                    flag |= (items[i].secret ? FLAG_SECRET : 0);
                    count = items[i].count;

                    // チェックサム用
                    sum += (uint)flag;
                    sum += (uint)count;

                    savedata.rec[i].flag = flag;
                    savedata.rec[i].count = count;
                }

                savedata.sum = sum;
            }
            /*------------------------------------------------*/
            private bool save_data(System.IO.Stream stream)
            {
                // A null stream marks ERROR, and save_exec then ends the save task.
                if (stream == null) {
                    result = Result.ERROR;
                    return false;
                }
                try {
                    // Writes fields in exactly the order load_data reads them.
                    System.IO.BinaryWriter bw = new System.IO.BinaryWriter(stream);

                    bw.Write(savedata.title);
                    bw.Write(savedata.name);
                    for (int i = 0; i < (int)ItemNo.MAX; i++) {
                        bw.Write(savedata.rec[i].flag);
                        bw.Write(savedata.rec[i].count);
                    }
                    bw.Write(savedata.sum);
                }
                catch (System.Exception) {
                    result = Result.ERROR;
                    return false;
                }
                result = Result.OK;
                return true;
            }

        }
        /*-------------------------------------------
         * AWARD IO End
         *-------------------------------------------*/

        /*-------------------------------------------
        * ロック開放表示
        *-------------------------------------------*/
        protected class UnlockDisplay : EasySprite
        {
            /// <summary>
            /// Timings count update calls: 20 to widen, 181 shown (time must exceed 180), and 21 to
            /// narrow.
            /// </summary>
            protected const int TIME_FADEIN  = 20;
            protected const int TIME_FADEOUT = 20;
            protected const int TIME_DISP    = 180;
            /// <summary>
            /// Centre-top screen point where every banner appears.
            /// </summary>
            protected const float POS_X_C = 640;
            protected const float POS_Y_T = 128;
            public struct Cell
            {
                public int no;
                public float x;
                public float y;
            }
            protected enum Task
            {
                NONE,
                FADEIN,
                DISP,
                FADEOUT,
            }

            protected Task task;
            protected int time;
            protected Vector2 scl;
            /// <summary>
            /// Pending banners. One is dequeued only after the previous banner has finished, so
            /// unlocks in the same frame show one after another.
            /// </summary>
            protected Queue<Cell> cells;
            protected Icon icon;
            protected Name name;

            /*---------------------------------------------------------*/
            public UnlockDisplay(SpriteBatch spb, EasySpriteTexture tex) : base(spb, tex, 1.0f)
            {
                cells = new Queue<Cell>();
                // The frame uses the unlock sheet; the icon and the name are separate sprites
                // drawn over it.
                setTex((int)TextureNO.unlock);

                scl = new Vector2(1, 1);
                icon = new Icon(spb, tex);
                name = new Name(spb, tex);
            }

            public void init()
            {
                cells.Clear();
                task = Task.NONE;
            }

            /*---------------------------------------------------------*/
            public override void draw()
            {
                // Nothing is drawn between banners. The icon and name appear only in DISP, while
                // the frame alone stretches in and out. With BackToFront, their depth of 0.2 puts
                // them in front of the frame, which is built with depth 1.0.
                if (task == Task.NONE) {
                    return;
                }
                spb.Begin(SpriteSortMode.BackToFront, BlendState.NonPremultiplied);
                if (task == Task.DISP) {
                    icon.draw();
                    name.draw();
                }
                spb.Draw(tex, pos, rect, color, rotation, origin, scl, effect, layer);
                spb.End();
            }
            /*---------------------------------------------------------*/
            public void update()
            {
                switch (task) {
                    case Task.NONE:
                        if (cells.Count > 0) {
                            Cell cell = cells.Dequeue();
                            pos.X = cell.x;
                            pos.Y = cell.y;
                            // The banner starts collapsed to zero width.
                            scl.X = 0;
                            icon.set(cell.no, cell.x, cell.y);
                            name.set(cell.no, cell.x, cell.y);
                            task = Task.FADEIN;
                            time = 0;
                        }
                        break;
                    case Task.FADEIN:
                        time += 1;
                        // Width grows linearly: time 10 gives 0.5, and time 20 gives 1.0 and
                        // switches to DISP.
                        scl.X = ((float)time / (float)TIME_FADEIN);
                        if (time >= TIME_FADEIN) {
                            task = Task.DISP;
                            time = 0;
                        }
                        break;
                    case Task.DISP:
                        time += 1;
                        if (time > TIME_DISP) {
                            task = Task.FADEOUT;
                            time = 0;
                        }
                        break;
                    case Task.FADEOUT:
                        time += 1;
                        // Width shrinks linearly: time 10 gives 0.5 and time 20 gives 0. On time
                        // 21 the value becomes -0.05, but the task switches to NONE in the same
                        // call, so draw skips it.
                        scl.X = ((float)(TIME_FADEOUT - time) / (float)TIME_FADEOUT);
                        if (time > TIME_FADEOUT) {
                            task = Task.NONE;
                            time = 0;
                        }
                        break;
                    default:
                        break;
                }
            }
            /*---------------------------------------------------------*/
            public void set(ItemNo no, UnlockPos pos)
            {
                // pos is not used; every banner gets the fixed centre-top point.
                Cell cell;

                cell = new Cell();
                cell.no = (int)no;
                cell.x = POS_X_C;
                cell.y = POS_Y_T;
                cells.Enqueue(cell);
            }

            /*---------------------------------------------------------
             * アイコン表示クラス
             *---------------------------------------------------------*/
            protected class Icon : EasySprite
            {
                public Icon(SpriteBatch spb, EasySpriteTexture tex) : base(spb, tex, 0.2f)
                {
                }
                /*-----------------------------------------------------*/
                public void set(int no, float x, float y)
                {
                    // The item number is used as the texture index, selecting icon_f00..icon_f15;
                    // the icon sits 224 px left of the banner point.
                    setTex(no);
                    pos.X = x - 224;
                    pos.Y = y;
                }
            }
            /*---------------------------------------------------------
             * 名前表示クラス
             *---------------------------------------------------------*/
            protected class Name : EasySprite
            {
                public Name(SpriteBatch spb, EasySpriteTexture tex) : base(spb, tex, 0.2f)
                {
                    setTex((int)TextureNO.name);
                }
                /*-----------------------------------------------------*/
                public void set(int no, float x, float y)
                {
                    // Picks cell no of the 17-cell name sheet, placed 8 px left of and 16 px below
                    // the banner point.
                    setChr(no);
                    pos.X = x - 8;
                    pos.Y = y + 16;
                }
            }
        }
    }
}
