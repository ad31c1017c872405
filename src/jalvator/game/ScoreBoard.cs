/*
 * Draws a score bar across the top of the screen. ScoreBoard holds a 1280 by 64 white texture
 * drawn tinted black, plus three labelled cells for score, wave and max chain. update has each
 * cell rebuild its digit sprites from the shared GameInfo, and draw renders the bar and the cells
 * only after disp(true).
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using jalvator.easy;
using jalvator.easy.exceptions;

namespace jalvator.game
{
	public class ScoreBoardCell:EasySpriteText
	{
		private const float POS_Y = 32;
		
		protected GameInfo ginf;
		protected List<EasySprite> sps;
		
		public ScoreBoardCell(SpriteBatch spb,SpTexture sptex,GameInfo ginf,float x):
			base(spb,sptex)
		{
			this.ginf = ginf;
			this.spb = spb;
			this.sptex = sptex;
			
			sps = new System.Collections.Generic.List<EasySprite>();
			
			// The label sits at y 32, and the digits that addNum builds sit at y 48.
			init(33,new Vector2(x,POS_Y),0.04f);
		}
		
		public override void draw()
		{
			base.draw();
			foreach(EasySprite es in sps){
				es.draw();
			}
		}
		
		/// <summary>
		/// Rebuilds the digit sprites starting from the lowest digit and moving left 32 pixels per
		/// digit, with the rightmost digit at x. The do-while gives 0 a single digit. For 305 at x
		/// = 496, the digits 5, 0 and 3 land at 496, 464 and 432.
		/// </summary>
		protected void addNum(int num,float x)
		{
			sps.Clear();
			do{
				EasySprite es = new EasySprite(spb,sptex,0.04f);
				es.setTex(31,48+num%10);
				es.pos.X = x;
				es.pos.Y = 48;
				sps.Add(es);
				x -= 32;
				num /= 10;
			}while(num>0);
		}
	}
	
	public class ScoreBoardScore:ScoreBoardCell
	{
		private const float POS_X = 64;
		private const float POS_SCORE = 496;
		
		public ScoreBoardScore(SpriteBatch spb,SpTexture sptex,GameInfo ginf):
			base(spb,sptex,ginf,POS_X)
		{
			drawText("SCORE:");
		}
		
		public void update()
		{
			addNum(ginf.score,POS_SCORE);
		}
	}
	
	public class ScoreBoardStage:ScoreBoardCell
	{
		private const float POS_X = 960;
		private const float POS_STAGE = 1200;
		
		public ScoreBoardStage(SpriteBatch spb,SpTexture sptex,GameInfo ginf):
			base(spb,sptex,ginf,POS_X)
		{
			drawText("WAVE:");
		}
		
		public void update()
		{
			addNum(ginf.wave,POS_STAGE);
		}
	}
	
	public class ScoreBoardChain:ScoreBoardCell
	{
		private const float POS_X = 544;
		private const float POS_CHAIN = 912;
		
		public ScoreBoardChain(SpriteBatch spb,SpTexture sptex,GameInfo ginf):
			base(spb,sptex,ginf,POS_X)
		{
			drawText("MAX CHAIN:");
		}
		
		public void update()
		{
			addNum(ginf.chain,POS_CHAIN);
		}
	}
	
	public class ScoreBoard
	{
		private GameInfo ginf;
		private SpriteBatch spb;
		private Texture2D tex;
		private Vector2 pos;
		private Color col;

		private ScoreBoardScore tx_score;
		private ScoreBoardStage tx_stage;
		private ScoreBoardChain tx_chain;
		private bool f_disp;
		
		public ScoreBoard(GraphicsDevice grp,SpriteBatch spb,SpTexture sptex,GameInfo ginf)
		{
			this.ginf = ginf;
			this.spb = spb;
			f_disp = false;
			
			// Every pixel is white, so the tint in col alone sets the colour of the bar.
			tex = new Texture2D(grp,1280,64,false,SurfaceFormat.Color);
			uint[] data = new uint[tex.Width*tex.Height];
			for(int i=0;i<data.Length;i++){
				data[i] = 0xffffffff;
			}
			tex.SetData<uint>(data);
			pos = new Vector2(0,0);
			col = new Color(0,0,0,255);
			
			tx_score = new ScoreBoardScore(spb,sptex,ginf);
			tx_stage = new ScoreBoardStage(spb,sptex,ginf);
			tx_chain = new ScoreBoardChain(spb,sptex,ginf);
		}
		
		public void update()
		{
			tx_score.update();
			tx_stage.update();
			tx_chain.update();
		}
		
		public void draw()
		{
			// Nothing is drawn until disp(true), but update still refreshes the digits in the
			// meantime.
			if(!f_disp){
				return;
			}
			
			spb.Draw(tex,pos,null,col,0,pos,1,SpriteEffects.None,0.09f);
			
			tx_score.draw();
			tx_stage.draw();
			tx_chain.draw();
		}
		
		public void disp(bool f)
		{
			f_disp = f;
		}
	}
}
