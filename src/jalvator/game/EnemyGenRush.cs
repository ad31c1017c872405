/*
 * Spawns a wave of rushing enemies at random heights in the spawn band. The x position comes from
 * the base class.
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
    public class EnemyGenRush : EnemyGenerate
    {
        public EnemyGenRush(Enemy mgr, System.Random rnd) :
            base(mgr, rnd)
        {
        }

        public override void reset(int pt)
        {
            base.reset(pt);

            if (count == 0)
            {
                max = 8;
            }
            else
            {
                // Adds two enemies for every three completed waves; for example, count 6 gives 8 +
                // 2 * 2 = 12.
                max = 8 + (count / 3) * 2;
            }
            // The interval shrinks 4 units per round, twice as fast as in the other generators;
            // for example, round 20 gives 420.
            wait = 500 - round * 4;
            instant();
        }

        public override void create()
        {
            prm.y = POS_Y + (float)(AREA_Y * rnd.NextDouble());
            mgr.addEnemy(new EnemyTypeRush(prm));
        }
    }
}
