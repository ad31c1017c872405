/*
 * Enemy that moves left in straight legs. At x thresholds taken from pos_tbl it may turn
 * vertically to line up with the ship's y, then turn back left. Turns are animated by zeroing the
 * moving component and rotating the body by mov_r for rol_t frames. move_h and move_v hand over to
 * each other through action, turn_left and aim_pos. Speed and turn time scale with round and
 * count.
 */
using Microsoft.Xna.Framework;
using jalvator.easy;

namespace jalvator.game
{
    public class EnemyTypeVertex:EnemyCell
    {
		enum ACT
		{
			LEFT,
			UPDN,
		}

		protected const double CHECK_PR = 26;
		protected const double CHECK_CR = 30;
		protected const double CHECK_FR = 28;
		private const float SPEED_MOVE = 4f;
		private const float SPEED_MAX = 12f;

		private const double DIST_X = 320d;
		private const double DIST_Y = 180d;
		private const double MOV_MIN = 48d;
		private const int MOV_COUNT_MAX = 3;

		private ACT action;
		private int[] pat_tbl = new int[]{ 0, 1, 2, 3, 3, 2, 1, 0 };
		private double[] pos_tbl = new double[]
			{
				(0 - 32),
				320d,
				640d,
				960d
			};
		private int turn_left;
		private double aim_pos;
		
		private float mov_r;
		private int mov_cnt;
		private float rol_s;
		private int rol_t;

		public EnemyTypeVertex(EnemyCellParam p)
			:base(p, 9)
		{
			this.initCheck(CHECK_PR, CHECK_CR, CHECK_FR);

			// A quarter turn takes rol_t frames: round 15 gives 40-3 = 37, so rol_s is 90°/37. For
			// speed, round 10 and count 5 give 4+0.9+1.35 = 6.25, capped at 12.
			this.rol_t = 40 - p.round * 2 / 10;
			this.rol_s = MathHelper.ToRadians(90) / this.rol_t;

			this.mov_s = SPEED_MOVE + p.round * 0.09f + p.count * 0.27f;
			if (this.mov_s > EnemyTypeVertex.SPEED_MAX)
				this.mov_s = EnemyTypeVertex.SPEED_MAX;
			this.mov_x = -this.mov_s;
			this.mov_y = 0;

			this.action  = ACT.LEFT;
			this.turn_left = 3;
			this.aim_pos = this.pos_tbl[this.turn_left];

			this.setSProtaion();
			this.initPart();
		}
		protected override RESULT move(double px, double py)
		{
			this.light.f_scal = false;
			switch (this.action)
			{
				case ACT.LEFT:
					this.move_h(px, py); 
					break;
				case ACT.UPDN:
					this.move_v(px, py);
					break;
			}
			// The pattern steps every 128 time units through the 8-entry table.
			this.setPattern(this.pat_tbl[(this.time_pass >> 7) & 7]);
			return this.moveSet(this.pos_x + this.mov_x, this.pos_y + this.mov_y, px, py);
		}

		private void move_h(double px, double py)
		{
			// An mov_x of 0 marks a turn in progress. When the count ends, the heading snaps to
			// 270° and leftward motion resumes toward the current threshold.
			if (this.mov_x == 0)
			{
				this.body.rotation += this.mov_r;
				this.mov_cnt--;
				if (this.mov_cnt <= 0)
				{
					this.body.rotation = MathHelper.ToRadians(270);
					this.mov_x = -this.mov_s;
					this.aim_pos = this.pos_tbl[this.turn_left];
				}
				this.light.f_scal = true;
				return;
			}
			// With no ship, or once the enemy is at or left of it, the aim is -32, so no more
			// turns happen.
			if (px < 0 || this.pos_x <= px)
			{
				this.aim_pos = -32;
				return;
			}
			if (this.pos_x <= this.aim_pos)
			{
				double dpos = py - this.pos_y;
				if (dpos < 0)
				{
					if (dpos < -DIST_Y) dpos = -DIST_Y;
					this.mov_r = this.rol_s;
				}
				else
				{
					if (dpos > DIST_Y) dpos = DIST_Y;
					this.mov_r = -this.rol_s;
				}
				// A ship within 48 of the enemy's y needs no turn, so the next threshold is taken
				// instead, stopping at index 0.
				if ((-MOV_MIN < dpos) && (dpos < MOV_MIN))
				{
					if (this.turn_left > 0)
						this.turn_left--;
					this.aim_pos = this.pos_tbl[this.turn_left];
				}
				else
				{
					this.aim_pos = this.pos_y + dpos;
					this.mov_x = 0;
					this.action = ACT.UPDN;
					this.mov_cnt = this.rol_t;
				}
			}
		}
		private void move_v(double px, double py)
		{
			if (this.mov_y == 0)
			{
				this.body.rotation += this.mov_r;
				this.mov_cnt--;
				if (this.mov_cnt <= 0)
				{
					if (this.mov_r < 0)
					{
						this.body.rotation = MathHelper.ToRadians(180);
						this.mov_y = this.mov_s;
					}
					else
					{
						this.body.rotation = MathHelper.ToRadians(0);
						this.mov_y = -this.mov_s;
					}
				}
				this.light.f_scal = true;
				return;
			}
			bool flo;
			if (this.mov_y < 0)
			{
				flo = this.pos_y <= this.aim_pos;
			}
			else
			{
				flo = this.pos_y >= this.aim_pos;
			}
			if (flo)
			{
				this.turn_left--;
				this.action = ACT.LEFT;
				this.mov_cnt = this.rol_t;
				// Turns the body a quarter back toward leftward, which move_h then fixes at 270°;
				// each vertical leg also advances turn_left by one.
				this.mov_r = (this.mov_y < 0)? -this.rol_s: this.rol_s;
				this.mov_y = 0;
			}
		}
	}
}
