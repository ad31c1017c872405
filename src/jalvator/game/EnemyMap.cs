/*
 * Schedules enemy waves for a round from a fixed table in which each entry gives a wait, a cap on
 * live enemies and a wave type. update loads the next entry, then returns true once the wait has
 * passed, the enemy count from mgr is no higher than the cap and, for a boss, no boss remains. At
 * that point it points gen at the generator chosen by the type's number. reset picks the table for
 * the round and reinitializes the generators, and checkType turns the random types into one of the
 * first four, with rules against repeats.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game {
    public class EnemyMap {

        /// <summary>
        /// The order matters: generator slots and rnd.Next(4) use the numeric value, with RUSH to
        /// VTEX being 0 to 3 and BOSS being 6.
        /// </summary>
        public enum MapType {
            RUSH, REF, STR,
            VTEX, AIM, SIN, BOSS, END, RND, RND2
        }

        /// <summary>
        /// wait is counted from when update loads the entry; max is the largest enemy count at
        /// which the wave may still start.
        /// </summary>
        protected struct Param {
            public int wait;
            public int max;
            public MapType type;

            public Param(int wait, int max, MapType type) {
                this.wait = wait;
                this.max = max;
                this.type = type;
            }
        }

        protected Random rnd;
        /// <summary>
        /// Seven rounds; each list ends with BOSS and END, and round 7 also has a BOSS partway
        /// through.
        /// </summary>
        private Param[][] mapData = new Param[][]{
            new Param[]{ //1
                new Param(3000, 0, MapType.RUSH),

                new Param(1000, 5, MapType.REF),
                new Param(1000, 5, MapType.STR),
                new Param(950, 7, MapType.RUSH),
                new Param(1000, 5, MapType.REF),
                new Param(1000, 5, MapType.STR),
                new Param(900, 7, MapType.RUSH),
                new Param(1000, 5, MapType.REF),
                new Param(1000, 7, MapType.STR),
                new Param(850, 10, MapType.RUSH),
                new Param(1000, 5, MapType.REF),
                new Param(900, 7, MapType.STR),
                new Param(600, 11, MapType.RUSH),
                new Param(900, 12, MapType.REF),
                new Param(900, 13, MapType.STR),
                new Param(600, 14, MapType.RUSH),
                new Param(800, 15, MapType.REF),
                new Param(800, 16, MapType.STR),
                new Param(400, 17, MapType.RUSH),
                new Param(1000, 0, MapType.BOSS),
                new Param(0, 0, MapType.END),
            },
            new Param[]{ //2
                new Param(900, 11, MapType.VTEX),
                new Param(800, 12, MapType.RUSH),
                new Param(900, 13, MapType.REF),
                new Param(800, 14, MapType.STR),
                new Param(900, 15, MapType.RND2),
                new Param(800, 11, MapType.RND2),
                new Param(900, 12, MapType.RND2),
                new Param(800, 13, MapType.VTEX),
                new Param(900, 14, MapType.RUSH),
                new Param(900, 15, MapType.RUSH),
                new Param(900, 16, MapType.RUSH),
                new Param(800, 10, MapType.RND2),
                new Param(800, 20, MapType.RUSH),
                new Param(900, 10, MapType.RND2),
                new Param(900, 30, MapType.RUSH),
                new Param(850, 10, MapType.RND2),
                new Param(800, 35, MapType.RUSH),
                new Param(750, 10, MapType.RND2),
                new Param(700, 40, MapType.RUSH),
                new Param(900, 0, MapType.BOSS),
                new Param(0, 0, MapType.END),
            },
            new Param[]{ //3
                new Param(1000, 10, MapType.VTEX),
                new Param(500, 30, MapType.VTEX),
                new Param(500, 15, MapType.RUSH),
                new Param(450, 20, MapType.REF),
                new Param(400, 25, MapType.STR),
                new Param(500, 20, MapType.REF),
                new Param(450, 25, MapType.RUSH),
                new Param(400, 30, MapType.REF),
                new Param(350, 35, MapType.RUSH),
                new Param(300, 40, MapType.REF),

                new Param(500, 15, MapType.RND2),
                new Param(600, 20, MapType.RND2),
                new Param(500, 15, MapType.RND),
                new Param(600, 20, MapType.RND),
                new Param(500, 15, MapType.RND),
                new Param(500, 20, MapType.RND),
                new Param(600, 25, MapType.RUSH),
                new Param(500, 30, MapType.RND),
                new Param(500, 10, MapType.RUSH),

                new Param(1000, 0, MapType.BOSS),
                new Param(0, 0, MapType.END),
            },
            new Param[]{ //4
                new Param(1000, 10, MapType.VTEX),
                new Param(500, 5, MapType.STR),
                new Param(300, 15, MapType.RUSH),
                new Param(250, 20, MapType.RUSH),
                new Param(400, 25, MapType.STR),
                new Param(500, 20, MapType.REF),
                new Param(450, 25, MapType.RUSH),
                new Param(400, 30, MapType.REF),
                new Param(350, 35, MapType.RUSH),
                new Param(300, 40, MapType.REF),

                new Param(500, 15, MapType.RND2),
                new Param(600, 20, MapType.RND2),
                new Param(500, 15, MapType.RND),
                new Param(600, 20, MapType.RND),
                new Param(500, 15, MapType.RND),
                new Param(500, 20, MapType.RND),
                new Param(600, 25, MapType.RUSH),
                new Param(500, 30, MapType.STR),
                new Param(500, 10, MapType.RUSH),

                new Param(1000, 0, MapType.BOSS),
                new Param(0, 0, MapType.END),
            },
            new Param[]{ //5
                new Param(1000, 10, MapType.VTEX),
                new Param(500, 5, MapType.STR),
                new Param(300, 15, MapType.RUSH),
                new Param(250, 20, MapType.REF),
                new Param(400, 25, MapType.STR),
                new Param(500, 20, MapType.REF),
                new Param(450, 25, MapType.RUSH),
                new Param(400, 30, MapType.STR),
                new Param(350, 35, MapType.RUSH),
                new Param(300, 40, MapType.REF),

                new Param(500, 15, MapType.RND2),
                new Param(600, 20, MapType.VTEX),
                new Param(500, 15, MapType.RND),
                new Param(600, 20, MapType.RUSH),
                new Param(500, 15, MapType.RND),
                new Param(500, 20, MapType.RND),
                new Param(600, 25, MapType.RUSH),
                new Param(500, 30, MapType.STR),
                new Param(500, 10, MapType.RUSH),

                new Param(1000, 0, MapType.BOSS),
                new Param(0, 0, MapType.END),
            },
            new Param[]{ //6
                new Param(1000, 10, MapType.VTEX),
                new Param(500, 5, MapType.STR),
                new Param(300, 15, MapType.STR),
                new Param(250, 20, MapType.RUSH),
                new Param(400, 25, MapType.VTEX),
                new Param(500, 20, MapType.REF),
                new Param(450, 25, MapType.RUSH),
                new Param(400, 30, MapType.STR),
                new Param(350, 35, MapType.RUSH),
                new Param(300, 40, MapType.VTEX),

                new Param(500, 15, MapType.RND),
                new Param(600, 20, MapType.STR),
                new Param(500, 15, MapType.RND),
                new Param(600, 20, MapType.RUSH),
                new Param(500, 15, MapType.RND),
                new Param(500, 20, MapType.RND),
                new Param(600, 25, MapType.RUSH),
                new Param(500, 30, MapType.STR),
                new Param(500, 10, MapType.RUSH),

                new Param(1000, 0, MapType.BOSS),
                new Param(0, 0, MapType.END),
            },
            new Param[]{ //7
                new Param(1000, 20, MapType.RUSH),
                new Param(1000, 20, MapType.REF),
                new Param(1000, 20, MapType.STR),
                new Param(1000, 20, MapType.VTEX),
                new Param(1000, 0, MapType.BOSS),
                new Param(2000, 20, MapType.RND),
                new Param(200, 15, MapType.RND),
                new Param(200, 15, MapType.RND),
                new Param(200, 15, MapType.RND),
                new Param(200, 15, MapType.RND),
                new Param(400, 15, MapType.STR),
                new Param(400, 20, MapType.STR),
                new Param(400, 15, MapType.RUSH),
                new Param(400, 20, MapType.STR),
                new Param(400, 15, MapType.STR),
                new Param(500, 20, MapType.RUSH),
                new Param(600, 25, MapType.STR),
                new Param(500, 30, MapType.STR),
                new Param(500, 10, MapType.RUSH),
                new Param(1000, 0, MapType.BOSS),
                new Param(0, 0, MapType.END),
            },
        };

        public Enemy mgr;
        protected Param[] map;
        /// <summary>
        /// Index of the next table entry; it advances when the entry is loaded, not when its wave
        /// starts.
        /// </summary>
        protected int ptr;
        /// <summary>
        /// Time the current entry was loaded, or -1 when the next entry has yet to be loaded.
        /// </summary>
        protected int time;
        protected int wait;
        protected int max;
        public MapType type;

        protected EnemyGenerate[] generate;
        public EnemyGenerate gen;
        /// <summary>
        /// Last two wave types started, newest first; checkType reads them to avoid repeats.
        /// </summary>
        protected MapType[] type_old;

        public EnemyMap(Enemy mgr) {
            this.mgr = mgr;
            rnd = new Random();
            type_old = new MapType[2];
            EnemyMapInit();
        }

        protected virtual void EnemyMapInit() {
            // Slots follow MapType values 0 to 6. Slots 4 and 5 hold the base generator, and slot
            // 7 is not assigned here.
            generate = new EnemyGenerate[8];
            generate[0] = new EnemyGenRush(mgr, rnd);
            generate[1] = new EnemyGenRef(mgr, rnd);
            generate[2] = new EnemyGenStr(mgr, rnd);
            generate[3] = new EnemyGenVertex(mgr, rnd);
            generate[4] = new EnemyGenerate(mgr, rnd);
            generate[5] = new EnemyGenerate(mgr, rnd);
            generate[6] = new EnemyGenBoss(mgr, rnd);
            // reset clears gen again, so this value lasts only until the first reset.
            gen = generate[(int)MapType.BOSS];
        }

        public virtual void init() { }

        public void reset(int round) {
            // Rounds past the table wrap around: with 7 tables, round 9 uses index 2, while the
            // generators still receive 9.
            int rno = round % mapData.Length;
            getMap(rno);
            ptr = 0;
            time = -1;
            // Stops before the final slot, which EnemyMapInit leaves unassigned.
            for (int ix = 0; ix < generate.Length - 1; ix++) {
                generate[ix].init(round);
            }
            gen = null;
            // checkType's draws can never produce END, so the first random pick never counts as a
            // repeat.
            for (int ix = 0; ix < type_old.Length; ix++) {
                type_old[ix] = MapType.END;
            }
        }

        protected virtual void getMap(int round) {
            map = mapData[round];
        }

        public bool update(int pt) {
            // Loading happens on the first call after a wave starts or after reset, so the wait
            // runs from that frame.
            if (time < 0) {
                time = pt;
                wait = map[ptr].wait;
                max = map[ptr].max;
                type = map[ptr].type;
                // Random types are resolved here, once per entry, so the wave that starts uses a
                // concrete type.
                checkType();
                ptr++;
            }
            pt -= time;
            // Example: an entry loaded at 5000 with wait 900 returns false for calls before 5900.
            // After that, the wave still holds while mgr.getNum() is above max.
            if (pt < wait) return false;
            if (mgr.getNum() > max) return false;
            if (type == MapType.BOSS && mgr.isBossExist()) return false;

            gen = generate[(int)type];
            // Marks the entry as used so the next call loads the following one.
            time = -1;

            // type_old shifts only when a wave actually starts, not when an entry is loaded.
            type_old[1] = type_old[0];
            type_old[0] = type;

            return true;
        }

        protected virtual void checkType() {
            switch (type) {
                // RND picks any of the first four types, except that when the last two were equal,
                // a third one in a row is redrawn. Example: after STR, STR a draw of STR is
                // rejected; after RUSH, STR any draw is kept.
                case MapType.RND:
                    while (true) {
                        type = (MapType)rnd.Next(4);
                        if (type_old[0] == type_old[1]) {
                            if (type_old[0] != type) break;
                        } else break;
                    }
                    break;
                // RND2 redraws until the type differs from the previous wave.
                case MapType.RND2:
                    do {
                        type = (MapType)rnd.Next(4);
                    } while (type_old[0] == type);
                    break;
            }
        }
    }
}
