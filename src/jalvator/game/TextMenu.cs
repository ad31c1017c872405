/*
 * Shows a list of text items with a cursor in one or two columns and turns pad input into a
 * selection. make lays out the items and sizes the Csr grid. update moves the cursor past disabled
 * items and returns the chosen id. draw shows the texts and the cursor only after make has run and
 * until init clears the menu.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

using jalvator.easy;
using jalvator.easy.exceptions;

namespace jalvator.game
{
	public class TextMenu
	{
		public struct Item
		{
			public string text;
			public int id;
			public bool flag;
			
			public Item(string text,int id,bool flag)
			{
				this.text = text;
				this.id = id;
				this.flag = flag;
			}
		}
		
		public class Csr:EasySprite
		{
			public int pos_x,pos_y;
			private int max_x,max_y;
			private float base_x,base_y;
			private float width;
			private int time;
			
			public Csr(AppBaseParam p):base(p.spb,p.sptex,0.05f)
			{
				setTex(33,62);
			}
			
			public void init(float x,float y,float sx,int xs,int ys)
			{
				pos_x = 0;
				pos_y = 0;
				max_x = xs;
				max_y = ys;
				time = -1;
				width = sx;
				base_x = pos.X = x;
				base_y = pos.Y = y;
			}
			
			public int setPos(int x,int y)
			{
				pos_x = x;
				pos_y = y;
				pos.X = base_x+pos_x*width;
				pos.Y = base_y+pos_y*MENU_H;
				return getNum();
			}
			
			public void update(int pt)
			{
				if(time<0){
					time = pt;
				}
				
				// Subtraction binds tighter than &, so (pt - time) & 511 repeats every 512 and
				// folds into a 0 to 256 to 0 triangle. The cursor therefore sways up to 256 × 0.03
				// = 7.68 pixels left of its cell.
				pt = pt-time&511;
				if(pt>256){
					pt = 512-pt;
				}
				
				pos.X = base_x+pos_x*width-pt*0.03f;
				pos.Y = base_y+pos_y*MENU_H;
			}
			
			/// <summary>
			/// Items are numbered column by column: with 3 rows, column 1 row 2 is 2 + 1 × 3 = 5.
			/// </summary>
			public int getNum()
			{
				return pos_y+pos_x*max_y;
			}
			
			/// <summary>
			/// Both moves wrap around the grid edges; for example, moving left from column 0 goes
			/// to the last column.
			/// </summary>
			public int moveX(int dir)
			{
				pos_x += dir;
				if(pos_x<0){
					pos_x = max_x-1;
				}else if(pos_x>=max_x){
					pos_x = 0;
				}
				return getNum();
			}
			
			public int moveY(int dir)
			{
				pos_y += dir;
				if(pos_y<0){
					pos_y = max_y-1;
				}else if(pos_y>=max_y){
					pos_y = 0;
				}
				return getNum();
			}
		}
		
		protected const float MENU_H = 44;
		protected const float CSR_X = -24;
		protected const float CSR_Y = 16;
		
		protected bool exist;
		protected Item[] menu;
		protected Csr csr;
		protected EasySpriteTextManager texts;
		protected EasySound snd;
		protected EasyPad pad;
		
		public TextMenu(AppBaseParam p)
		{
			pad = p.pad;
			snd = p.snd;
			texts = new EasySpriteTextManager(p.spb,p.sptex,0.06f);
			csr = new Csr(p);
		}
		
		public void init()
		{
			exist = false;
		}
		
		public void make(Item[] item,float x,float y,float sx)
		{
			exist = true;
			menu = item;
			int w,h;
			// An sx of 0 means one column holding all items. Otherwise there are two columns of
			// Length / 2 rows each.
			if(sx==0){
				w = 1;
				h = menu.Length;
			}else{
				w = 2;
				h = menu.Length/2;
			}
			csr.init(x+CSR_X,y+CSR_Y,sx,w,h);
			
			texts.init(33);
			
			float ix = y;
			int cnt = 0;
			
			foreach(Item i in menu){
				// Empty texts keep their slot but draw nothing, and disabled items use the other
				// texture.
				if(i.text.Length>0){
					if(i.flag){
						texts.setTexture(33);
					}else{
						texts.setTexture(34);
					}
					texts.addText(x,y,i.text);
				}
				cnt++;
				// After h items the layout moves to the next column and back to the first row.
				if(cnt==h){
					x += sx;
					y = ix;
				}else{
					y += MENU_H;
				}
			}
		}
		
		public void setCsr(int x,int y)
		{
			csr.setPos(x,y);
		}
		
		/// <summary>
		/// Returns the selected item's id on A, -2 on CANCEL when fB is set, and -1 otherwise. The
		/// cursor keeps animating even when no menu exists.
		/// </summary>
		public int update(int pt,bool fB)
		{
			int rt = -1;
			
			if(exist){
				if(pad.checkTrigger(EASYPAD.A)){
					rt = menu[csr.getNum()].id;
				}else{
					if(fB && pad.checkTrigger(EASYPAD.CANCEL)){
						return -2;
					}
					
					if(pad.checkTrigger(EASYPAD.LEFT)){moveX(-1);}
					if(pad.checkTrigger(EASYPAD.RIGHT)){moveX(1);}
					if(pad.checkTrigger(EASYPAD.DOWN)){moveY(1);}
					if(pad.checkTrigger(EASYPAD.UP)){moveY(-1);}
				}
			}
			csr.update(pt);
			return rt;
		}
		
		protected void moveX(int dir)
		{
			// Keeps stepping in the same direction until a flagged item is under the cursor, so
			// the row or column being walked needs at least one flagged item.
			do{
			}while(!menu[csr.moveX(dir)].flag);
			snd.playSE(SE_NO.CSR_MOVE);
		}
		
		protected void moveY(int dir)
		{
			do{
			}while(!menu[csr.moveY(dir)].flag);
			snd.playSE(SE_NO.CSR_MOVE);
		}
		
		public void draw()
		{
			if(exist){
				texts.draw();
				csr.draw();
			}
		}
	}
}
