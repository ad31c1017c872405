/*
 * Vertex enemy with the EV variant of its hit radii, replacing those set by the base.
 */
using Microsoft.Xna.Framework;
using jalvator.easy;

namespace jalvator.game
{
    public class EnemyTypeVertexEV:EnemyTypeVertex
    {
		public EnemyTypeVertexEV(EnemyCellParam p)
			:base(p)
		{
			this.initCheckEV(CHECK_PR, CHECK_CR, CHECK_FR);
		}
	}
}
