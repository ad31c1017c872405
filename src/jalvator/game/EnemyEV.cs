/*
 * Enemy variant whose only change is building the EV map and EV boss; all round logic stays in
 * Enemy.
 */
using jalvator.easy;

namespace jalvator.game
{
    public class EnemyEV : Enemy
    {
        /*--------------------------------------------------------
         * constructor
         *--------------------------------------------------------*/
        public EnemyEV(AppBaseParam p, Player player, Deadline dead) : base(p, player, dead)
        {
        }

        /*--------------------------------------------------------
         * constructorから呼ばれる
         * ※オーバライド
         *--------------------------------------------------------*/
        protected override void init(AppBaseParam p)
        {
            // Runs from the base constructor, before this class's constructor body; the map's
            // generator must be an EnemyGenBossEV for the cast to succeed.
            map  = new EnemyEVMap(this);
            boss = new EnemyBossEV(p, player, dead, (EnemyGenBossEV)map.gen, expl);
        }
    }
}
