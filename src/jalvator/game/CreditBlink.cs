/*
 * Draws the word "CREDIT" at a fixed spot and makes it blink by recomputing its alpha from a tick
 * count on each update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

///////////////////////////////////////////////////////

namespace jalvator.game
{
	public class CreditBlink : easy.EasySpriteText
	{
		private const float POS_X = 576.0f;
		private const float POS_Y = 32f;

		public CreditBlink( AppBaseParam p ) : base( p.spb, p.sptex ){
			init( (int)SPRITE_NO.TEXT_CREDIT,
				new Vector2( POS_X, POS_Y ), 0.06f );
			drawText( "CREDIT" );
		}

		public void update( int pt )
		{
			// The alpha follows a 1024-tick cycle: opaque for ticks 0 to 383, fading out over 384
			// to 639 (512 gives 255 - 128 = 127), hidden for 640 to 767, then fading back in over
			// 768 to 1023.
			int a = pt & 0x3ff;
			if( a < 0x180 ){
				a = 0xff;
			}else if( a < 0x280 ){
				a = 0xff - (a-0x180);
			}else if( a < 0x300 ){
				a = 0;
			}else{
				a = a - 0x300;
			};
			changeAlpha( a );
		}
	}
}
