/*
 * Builds a scrolling credits list from sprite text. reset lays out each record's title, optional
 * group and names from top to bottom and measures the total height. move shifts the list
 * vertically within limits, and redraw fades characters that fall outside the visible band. reset
 * must run before move, since move's limits depend on the size that reset computes.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

///////////////////////////////////

namespace jalvator.game
{
	// CreditText
	public class CreditText : easy.EasySpriteTextManager
	{
		private const float POS_LIST_Y = 128.0f;
		private const float POS_TITLE_X = 256.0f;
		private const float POS_TITLE_Y = 16.0f;
		private const float POS_GROUP_X = 384.0f;
		private const float POS_GROUP_Y = 8.0f;
		private const float POS_NAME_X = 512.0f;
		private const float POS_LINE_Y = 56.0f;

		/// <summary>
		/// AREA_SIZE equals POS_AREA_BTM minus POS_AREA_TOP, the height of the visible band.
		/// </summary>
		private const int AREA_SIZE = 480;
		private const int POS_AREA_TOP = 128;
		private const int POS_AREA_BTM = 576;

		///////////////////////////////////////

		private struct NameRecord
		{
			public string title;
			public string group;
			public string name;

			/// <summary>
			/// A record made with two strings has no group, so reset skips the group line for it.
			/// </summary>
			public NameRecord( string title, string name ){
				this.title = title;
				this.group = null;
				this.name = name;
			}

			public NameRecord( string title, string group, string name ){
				this.title = title;
				this.group = group;
				this.name = name;
			}
		};

		///////////////////////////////////////

		private float size;
		private float pos_y;

		/// <summary>
		/// Entries are laid out in array order. A title or name may hold several lines separated by
		/// "\n", and each block advances y by its measured height.
		/// </summary>
		private	NameRecord[] list =
		{
			new NameRecord( "Producer\nDirector\nGame Design\nGraphic\nVoice\nS.E.",
							"Ken R. Walden" ),
			new NameRecord( "Consept\nGame Design\nProgram",
							"Hiro Tanabe" ),
			new NameRecord( "Music Compose",
							"Blue Pulse", "Erik Lindqvist\nMats Holm" ),
			new NameRecord( "Technical assistant\nSystem Design",
							"Shinji Kubo" ),
			new NameRecord( "Art Work",
							"Studio Minori Ltd.", "R. Mori" ),
			new NameRecord( "Localization",
							"Alex Carver" ),
			new NameRecord( "Physical conditioner",
							"Yuki Hamada" ),
			new NameRecord( "Special Thanks",
							"Taro Hamada\nEmi Nakajo" ),
		};

		public CreditText( AppBaseParam p ) : base( p.spb, p.sptex, 0.095f )
		{
		}

		public void reset()
		{
			init( (int)SPRITE_NO.TEXT_CREDIT );

			float y = POS_LIST_Y;
			foreach( NameRecord r in list )
			{
				setTexture( (int)SPRITE_NO.TEXT_CRE_TITLE );
				// addText returns the drawn text; its height plus a fixed gap moves y down for the
				// next block.
				y += addText( POS_TITLE_X, y, r.title ).size.Y + POS_TITLE_Y;

				if( r.group != null ){
					setTexture( (int)SPRITE_NO.TEXT_CRE_GROUP );
					y += addText( POS_GROUP_X, y, r.group ).size.Y + POS_GROUP_Y;
				};

				setTexture( (int)SPRITE_NO.TEXT_CRE_NAME );
				y += addText( POS_NAME_X, y, r.name ).size.Y;

				y += POS_LINE_Y;
			}
			// The total excludes the starting offset and the gap after the last record. It is
			// raised to 480, so a short list gets a scroll range of zero.
			size = y-POS_LIST_Y-POS_LINE_Y;
			if( size < AREA_SIZE ){
				size = AREA_SIZE;
			};

			pos_y = 0.0f;
			redraw();
		}

		public bool move( int dir )
		{
			bool res = false;

			// pos_y is kept within [AREA_SIZE - size, 0], so a list 900 high can scroll to -420.
			// The method returns true whenever the step had to be clamped, meaning an end was
			// reached.
			float y = pos_y + (float)(dir);
			if( y > 0.0f ){
				y = 0.0f;
				res = true;
			}else if( y < ((float)AREA_SIZE - size) ){
				y = (float)AREA_SIZE - size;
				res = true;
			}
			pos_y = y;
			scroll( -0, pos_y );
			redraw();
			return res;
		}

		private void redraw()
		{
			// 割と重いので描画する文字を限定
			foreach( easy.EasySpriteText text in texts ){
				foreach( easy.EasySpriteTextCell cell in text.cells ){
					int a = 0xff;
					int y = (int)cell.pos.Y;
					if( y < POS_AREA_TOP ){
						// Each pixel past an edge removes 4 from the alpha, so a cell at y 100
						// gets 255 - 112 = 143, and cells 64 or more pixels outside are fully
						// transparent.
						a += ((y - POS_AREA_TOP) * 4);
						if( a < 0 ){
							a = 0;
						}
					}else if( y > POS_AREA_BTM ){
						a += ((POS_AREA_BTM - y) * 4);
						if( a < 0 ){
							a = 0;
						};
					};
					cell.setAlpha( (byte)a );
				}
			}
		}
	}
}
