/*
 * Spawner controlled by the boss instead of a fixed wave. After reset it produces a single APPR
 * event, which calls mgr.bossApper. start later re-arms it with an enemy type, a count and a spawn
 * point. While in ENABLE, update spawns one enemy of the chosen type each time wait elapses until
 * max are made, then switches to DISABLE, which keeps returning false. stop moves to EXIT so the
 * next update returns true.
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
using jalvator.easy;

namespace jalvator.game
{
    public class EnemyGenBoss : EnemyGenerate
    {
        protected TASK task;
        protected int type;

        protected enum TASK
        {
            ENABLE,
            DISABLE,
            EXIT,
        }

        public EnemyGenBoss(Enemy mgr, System.Random rnd)
            : base(mgr, rnd)
        {
        }

        public override void reset(int pt)
        {
            base.reset(pt);

            // Example: round 10 gives 380 units between spawns; start keeps this value.
            wait = 400 - round * 2;
            type = (int)EnemyBoss.ENETYPE.APPR;

            task = TASK.ENABLE;
            // base.reset left max at 1, and instant backdates time, so the appearance event fires
            // on the first update.
            instant();
        }

        public override bool update(int pt)
        {
            switch (task)
            {
                case TASK.ENABLE:
                    if (pt - time >= wait)
                    {
                        // Unlike the base update, this uses bossEnemy instead of create and never
                        // increments count.
                        prm.set(pt);
                        bossEnemy();

                        num++;
                        if (num >= max)
                        {
                            task = TASK.DISABLE;
                        }
                    }
                    else
                    {
                        return false;
                    }
                    break;
                case TASK.EXIT:
                    return true;
            }
            // Reached after a spawn and on every DISABLE call, so the interval restarts from the
            // last handled update.
            time = pt;

            return false;
        }

        protected virtual void bossEnemy()
        {
            switch ((EnemyBoss.ENETYPE)type)
            {
                case EnemyBoss.ENETYPE.RUSH:
                    mgr.addEnemy(new EnemyTypeRush(prm));
                    break;
                case EnemyBoss.ENETYPE.REF:
                    mgr.addEnemy(new EnemyTypeReflect(prm));
                    break;
                case EnemyBoss.ENETYPE.STR:
                    mgr.addEnemy(new EnemyTypeStraight(prm));
                    break;
                case EnemyBoss.ENETYPE.VTEX:
                    mgr.addEnemy(new EnemyTypeVertex(prm));
                    break;
                case EnemyBoss.ENETYPE.APPR:
                    mgr.bossApper(-1);
                    break;
                // These types fall through with no enemy created, but update still counts them
                // toward max.
                case EnemyBoss.ENETYPE.HEAD:
                case EnemyBoss.ENETYPE.AIM:
                case EnemyBoss.ENETYPE.SIN:
                    break;
            }
        }

        public void start(int type, int max, double x, double y)
        {
            // A max of 0 or less leaves the generator's state untouched.
            if (max > 0)
            {
                this.type = type;
                this.max = max;
                prm.x = x;
                prm.y = y;
                start_init();

                num = 0;
                task = TASK.ENABLE;
                // Backdates time so the first enemy of the new run spawns on the next update.
                instant();
            }
        }

        protected virtual void start_init()
        { }

        public void stop()
        {
            task = TASK.EXIT;
        }

        /// <summary>
        /// Moves the spawn point for later spawns and reports whether enemies are still being
        /// produced.
        /// </summary>
        public bool set(double x, double y)
        {
            prm.x = x;
            prm.y = y;
            return task == TASK.ENABLE;
        }
    }
}
