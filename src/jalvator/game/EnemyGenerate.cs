/*
 * Base class for wave spawners. init sets the round and zeroes the wave count, and reset starts a
 * wave at the given clock value. update then calls the overridable create each time wait units
 * pass and returns true once max enemies are made, which also counts the finished wave. The shared
 * prm carries position, round, count and flags into each enemy constructor, so subclasses set y
 * just before constructing their enemy in create.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;

namespace jalvator.game
{
    public class EnemyGenerate
    {
        public const float POS_X = 1312;
        /// <summary>
        /// The spawn band runs from y = 96 to y = 96 + 592 = 688.
        /// </summary>
        protected const float POS_Y = 96;
        protected const float AREA_Y = 592;

        public Enemy mgr;
        protected System.Random rnd;

        public EnemyCellParam prm;
        protected int round;
        protected int count;

        protected int time;
        protected int wait;
        protected int max;
        protected int num;

        public EnemyGenerate(Enemy mgr, System.Random rnd)
        {
            this.mgr = mgr;
            this.rnd = rnd;
            prm = new EnemyCellParam(mgr, 1312);
            prm.x = 1312;
        }
        public void init(int round)
        {
            this.round = round;
            count = 0;
            prm.round = round;
        }
        public virtual void reset(int pt)
        {
            time = pt;
            // Subclasses overwrite max and wait after calling this; wait is not reset here.
            max = 1;
            num = 0;
            prm.count = count;
        }
        /// <summary>
        /// Backdates the timer by wait so the first update after reset spawns at once; it must run
        /// after wait is set.
        /// </summary>
        protected virtual void instant()
        {
            time -= wait;
        }
        public virtual bool update(int pt)
        {
            if (pt - time < wait)
            {
                return false;
            }
            // The interval restarts from the actual spawn, so a late update does not shorten the
            // next gap.
            time = pt;
            prm.set(pt);

            create();

            num++;
            if (num >= max)
            {
                count++;
                return true;
            }
            return false;
        }
        public virtual void create()
        {
        }
        public virtual void setSlow()
        {
        }
    }
}
