/*
 * Spawns a wave of straight-moving enemies in which exactly one, chosen at random, is a leader.
 * After setSlow, prm.f is true for the enemies created from then on; reset clears it again.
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
    public class EnemyGenStr : EnemyGenerate
    {
        protected int leader_num;
        private bool half;

        public EnemyGenStr(Enemy mgr, System.Random rnd) :
            base(mgr, rnd)
        {
        }

        public override void reset(int pt)
        {
            base.reset(pt);

            half = false;

            if (count == 0)
            {
                max = 7;
            }
            else
            {
                // Grows by two enemies for every completed wave; for example, count 3 gives 13.
                max = 7 + count * 2;
            }
            // Next(n) returns 0 to n-1, so the leader index is at most round and always less than
            // max. In round 0 the leader is always the first enemy.
            leader_num = rnd.Next((round < max) ? round + 1 : max);
            wait = 450 - round * 2;
            instant();
        }

        public override void create()
        {
            prm.y = POS_Y + (float)(AREA_Y * rnd.NextDouble());
            prm.f = half;
            // num still holds the count of enemies created before this one, because the base
            // update increments it only after create.
            if (leader_num == num)
            {
                mgr.addEnemy(new EnemyTypeLeader(prm));
            }
            else
            {
                mgr.addEnemy(new EnemyTypeStraight(prm));
            }
        }

        public override void setSlow()
        {
            half = true;
        }
    }
}
