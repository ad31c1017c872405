/*
 * Shows the how-to-play pages: the constructor loads three page textures, init starts at the
 * first, feed changes the page only within range, and update shows the current page.
 */
using Microsoft.Xna.Framework;

using jalvator.easy;

namespace jalvator.game
{
	// HOW TO PLAY のページ
	public class HowToBG:EasySpriteBG
	{
		private const int PAGE_MAX = 3;
		
		private int page;
		
		public HowToBG(AppBaseParam p):base(p.spb,p.cont,PAGE_MAX)
		{
			for(int n = 0; n < PAGE_MAX; n++){
				load("sprite\\bg_howto"+n);
			}
		}
		
		public void init()
		{
			page = 0;
			setTex(page);
		}
		
		public void update()
		{
			setTex(page);
		}
		
		// ページ送り（ページが変わったらtrue）
		public bool feed(int dir)
		{
			int n = page+dir;
			if(n<0 || n>=PAGE_MAX){
				return false;
			}
			page = n;
			return true;
		}
	}
}
