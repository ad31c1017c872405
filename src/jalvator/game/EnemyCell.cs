/*
 * Base behaviour for one enemy. Each frame the owner calls update with the global time and the
 * ship position. update derives time_pass and runs the virtual move, which ends in moveSet to
 * commit the position and classify the frame as APPER, DONE, HIT or ERASE. It then animates the
 * core, light and shadow parts from the body. checkShot switches the task to ERAS so the next
 * update reports ERASE. Subclass constructors must call initCheck or initCheckEV and then
 * initPart.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
    public class EnemyCell
    {
		public enum EVENT
		{
			NONE,
			SPEEDDOWN,
		}

		public enum RESULT
		{
			APPER = 0,
			DONE,
			HIT,
			ERASE,
		}
		protected enum TASK
		{
			MOVE,
			ERAS,
		}

		protected const double	AREA_OUT_L = (-32d);
		protected const double	AREA_OUT_R = 1312d;
		protected const double	AREA_OUT_T =   64d;
		protected const double	AREA_OUT_B = 752d;
		protected const double	AREA_R = 1248d;
		protected const double	AREA_T = (64d + 32d);			// 64+32
		protected const double	AREA_B = 688d;
		protected const double CHECK_EV_R = 2d;
		protected const double CHECK_EV_PR = 4d;
		protected const double CHECK_EV_PDX = -8d;

		protected TASK task;
		protected bool f_apper;
		public int time_base;
		public int time_pass;
		public double pos_x;
		public double pos_y;
		protected int pat_no;
		protected double mov_x;
		protected double mov_y;
		protected double mov_s;
		public double chk_ship_rr;
		protected double chk_shot_rr;
		public double chk_expl_rr;
		public double chk_fix_r;
		protected double chk_ship_dx;
		public EnemyPartBody body;
		public EnemyPartCore core;
		public EnemyPartLight light;
		public EnemyPartShadow shadow;
		public EVENT exp_evnt;

		/// <summary>
		/// Points the velocity at (x,y) with length mov_s by scaling the offset by mov_s over its
		/// length.
		/// </summary>
		protected void setMovAim(double x, double y)
		{
			x -= pos_x;
			y -= pos_y;
			double d = mov_s / Math.Sqrt(x * x + y * y);
			mov_x = x * d;
			mov_y = y * d;
		}
		protected void setMovRol(double rol)
		{
			double s = Math.Sin(rol);
			double c = Math.Cos(rol);
			double x = mov_x;
			double y = mov_y;
			double d = mov_s / Math.Sqrt(x * x + y * y);
			mov_x = (x * c - y * s) * d;
			mov_y = (x * s + y * c) * d;
		}
		/// <summary>
		/// Keeps the heading at least min degrees from a reference angle o, which is PIH when the
		/// heading lies below PI and PI3H otherwise. An angle within o±min_r is pushed out to the
		/// nearer edge. Components are then rounded to three decimals: mov_s 4 at angle 0 gives
		/// mov_x 4.000 and mov_y 0.
		/// </summary>
		protected void modifyMov(double min)
		{
			double min_r = MathHelper.ToRadians((float)min);
			double d, r = Math.Atan2(mov_y, mov_x);
			if (r < 0)
				r += TafMath.PI2;
			double o = (r < TafMath.PI)? TafMath.PIH: TafMath.PI3H;
			d = r - o;
			if (d > -min_r && d < min_r)
			{
				r = (d < 0)? o - min_r: o + min_r;
			}
			d = mov_s * 1000;
			mov_x = Math.Round(d * Math.Cos(r)) * 0.001f;
			mov_y = Math.Round(d * Math.Sin(r)) * 0.001f;
		}
		protected bool isDirside(double x, double y)
		{
			x -= pos_x;
			y -= pos_y;
			// Sign of the cross product of velocity and offset. Heading right (1,0) with a point
			// straight above on screen (0,-1) gives -1, so the result is true.
			return (mov_x * y - mov_y * x < 0);
		}
		protected double getAngleCos(double x, double y)
		{
			x -= pos_x;
			y -= pos_y;
			return (mov_x * x + mov_y * y) / (mov_s * Math.Sqrt(x * x + y * y));
		}
		protected bool isAngleCos(double x, double y, double chk)
		{
			x -= pos_x;
			y -= pos_y;
			double w = (mov_x * x + mov_y * y) / (mov_s * Math.Sqrt(x * x + y * y));
			return (w > chk);
		}
	
		protected void setSProtaion()
		{
			// Rotation is 0 when moving up (negative y) and -PI/2 when moving left, since Atan2
			// takes x first here.
			this.body.rotation = (float)Math.Atan2(this.mov_x, -this.mov_y);
		}
	
		protected RESULT moveSet(double x, double y, double px, double py)
		{
			this.pos_x = x;
			this.pos_y = y;
			this.body.pos.X = (float)x;
			this.body.pos.Y = (float)y;
	
			// While entering, the enemy is neither erased nor hit-tested until x drops below
			// AREA_R.
			if (this.f_apper)
			{	// APPER
				if (x < AREA_R)
				{
					this.f_apper = false;
				}
				else
				{
					return RESULT.APPER;
				}
			}
			if (x <= AREA_OUT_L)
			{	// AREA OUT
				return RESULT.ERASE;
			}
			else if (x >= AREA_OUT_R)
			{	// AREA OUT
				return RESULT.ERASE;
			}
			if (y <= AREA_OUT_T)
			{	// AREA OUT
				return RESULT.ERASE;
			}
			else if (y >= AREA_OUT_B)
			{	// AREA OUT
				return RESULT.ERASE;
			}
			// A px of 0 or less means there is no ship to test. The ship centre is shifted by
			// chk_ship_dx before the squared distance is compared.
			if (px > 0)
			{	// SHIP
				x -= px + this.chk_ship_dx;
				y -= py;
				if ((x * x + y * y) < this.chk_ship_rr)
				{
					return RESULT.HIT;
				}
			}
			return RESULT.DONE;
		}
	
		protected void setPattern(int n)
		{
			if (this.pat_no != n)
			{
				this.pat_no = n;
				this.body.setPattern(n);
				this.light.setPattern(n);
				this.shadow.setPattern(n);
			}
		}

		public EnemyCell(EnemyCellParam prm, int tno)
		{
	
			this.time_base = prm.time;
			this.time_pass = 0;
			this.task = TASK.MOVE;
			this.f_apper = true;
			this.exp_evnt = EVENT.NONE;
			this.pat_no = 0;
	
			this.pos_x = (float)prm.x;
			this.pos_y = (float)prm.y;
			this.body = new EnemyPartBody(prm.spb, prm.tex, tno);
		}
		protected virtual void init(EnemyCellParam p)
		{
		}
		
		protected void initCheck(double pr, double cr, double fr)
		{
			// Radii are stored squared so tests need no square root; pr 26 gives (28+26)² = 2916.
			// chk_fix_r stays unsquared.
			this.chk_ship_rr = 28 + pr;
			this.chk_ship_rr *= this.chk_ship_rr;
			this.chk_shot_rr = 28 + cr;
			this.chk_expl_rr = 48 + cr;
			this.chk_shot_rr *= this.chk_shot_rr;
			this.chk_expl_rr *= this.chk_expl_rr;
			this.chk_fix_r = fr;
			this.chk_ship_dx = 0;
		}
		protected void initCheckEV(double pr, double cr, double fr)
		{
			// Narrows the ship radius by 4 and widens the shot and explosion radii by 2. It also
			// moves the ship test point 8 pixels left, since x -= px - 8.
			this.initCheck(pr-CHECK_EV_PR, cr+CHECK_EV_R, fr);
			this.chk_ship_dx = CHECK_EV_PDX;
		}
		protected void initPart()
		{	// After BODY
			core = new EnemyPartCore(body);
			light = new EnemyPartLight(body);
			shadow = new EnemyPartShadow(body);
		}

		public RESULT update(int pt, double x, double y)
		{
			if (task == TASK.ERAS)
			{
				return RESULT.ERASE;
			}
			time_pass = pt - time_base;
			RESULT rt = this.move(x, y);
			this.animetion();
			return rt;
		}
		protected virtual RESULT move(double px, double py)
		{
			return RESULT.DONE;
		}
		protected void animetion()
		{
			core.update(time_pass, body);
			light.update(time_pass, body);
			shadow.update(body);
		}
		public virtual void drawA()
		{
			shadow.draw();
			light.draw();
		}
		public virtual void drawB()
		{
			body.draw();
			core.draw();
		}

		public bool checkShot(double x, double y)
		{
			// Only a moving enemy can be hit, and a hit switches it to ERAS, so each enemy reports
			// a shot hit once; a distance exactly on the radius counts.
			if (this.task == TASK.MOVE)
			{
				x -= pos_x;
				y -= pos_y;
				if ((x * x + y * y) <= this.chk_shot_rr)
				{
					this.task = TASK.ERAS;
					return true;
				}
			}
			return false;
		}

		public virtual void callEvent()
		{
		}
    }
}
