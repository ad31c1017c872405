/*
 * Turns a live EnemyCell into a fixed piece by taking over its body, core, position, timing and
 * check radii. The piece stays still in KEEP. A boss shot inside its box sends it AWAY, and
 * setFall makes it FALL; in both states it moves by mov_x/mov_y each update until it leaves the
 * bounds. update reports HIT when the ship comes within the ship radius, and ERASE once the piece
 * is out of bounds.
 */
namespace jalvator.game
{
	using System;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;

	// EnemyFixCell
	public class EnemyFixCell
	{
		protected const float AREA_FIX_ALT1 = 640;
		protected const float AREA_FIX_ALT2 = 960;
		protected const float AREA_FIX_OVER = 1232;
		protected const float AREA_OUT_L = -32;
		protected const float AREA_OUT_R = 1312;
		protected const float AREA_OUT_T = 0;
		protected const float AREA_OUT_B = 752;

		// check parameter
		protected const double CHECK_BX = 214;
		protected const double CHECK_BY = 94;
		protected const double SPEED_FALL = 4;

		// result
		public enum RESULT {
			DONE, HIT, ERASE
		}
		protected enum TASK {
			KEEP, AWAY, FALL, ERAS
		}

		// variables
		protected TASK task;
		protected int time_base;
		protected int time_pass;
		protected double pos_x;
		protected double pos_y;
		protected double mov_x;
		protected double mov_y;
		protected double chk_ship_rr;
		protected double chk_fix_r;
		protected EnemyPartBody body;
		protected EnemyPartCore core;

		// constructor
		public EnemyFixCell(EnemyCell cell, float layer)
		{
			time_base = cell.time_base;
			time_pass = cell.time_pass;
			
			body = cell.body;
			body.setFix(layer);
			core = cell.core;
			core.setFix();

			pos_x = cell.pos_x;
			pos_y = cell.pos_y;

			chk_ship_rr = cell.chk_ship_rr;
			chk_fix_r = cell.chk_fix_r;

			task = TASK.KEEP;
		}

		// update
		public RESULT update(int pt, double x, double y)
		{
			// time_pass is measured from the base time copied from the source cell.
			time_pass = pt - time_base;
			RESULT rt;
			switch (task) {
			case TASK.ERAS:
				return RESULT.ERASE;
			case TASK.AWAY:
			case TASK.FALL:
				rt = fall(x, y);
				break;
			default:
				rt = keep(x, y);
				break;
			}
			core.update(pt, body);
			return rt;
		}

		// keep
		protected RESULT keep(double x, double y)
		{
			// A ship x of 0 or less skips the hit test; chk_ship_rr is already a squared radius.
			if (x > 0) {
				x -= pos_x;
				y -= pos_y;
				if (x * x + y * y < chk_ship_rr) {
					return RESULT.HIT;
				}
			}
			return RESULT.DONE;
		}

		// fall
		protected RESULT fall(double x, double y)
		{
			pos_x += mov_x;
			pos_y += mov_y;
			// area out check
			if (pos_x < AREA_OUT_L) {
				return RESULT.ERASE;
			}
			if (pos_x > AREA_OUT_R) {
				return RESULT.ERASE;
			}
			if (pos_y < AREA_OUT_T) {
				return RESULT.ERASE;
			}
			if (pos_y > AREA_OUT_B) {
				return RESULT.ERASE;
			}
			// repositioning
			body.pos.X = (float)pos_x;
			body.pos.Y = (float)pos_y;
			return keep(x, y);
		}

		// draw
		public virtual void draw()
		{
			body.draw();
			core.draw();
		}

		// check
		public EnemyFixResult check(double x, double y, double r)
		{
			x -= pos_x;
			y -= pos_y;
			r += chk_fix_r;
			// Circle test with both radii summed. On overlap the zone comes from the other
			// object's absolute x, e.g. x 700 gives ALERT1 and x 1300 gives OUT.
			if (x * x + y * y < r * r) {
				x += pos_x;

				if (x < AREA_FIX_ALT1) {
					return EnemyFixResult.TOUCH;
				}
				if (x < AREA_FIX_ALT2) {
					return EnemyFixResult.ALERT1;
				}
				if (x < AREA_FIX_OVER) {
					return EnemyFixResult.ALERT2;
				}
				return EnemyFixResult.OUT;
			}
			return EnemyFixResult.NONE;
		}

		// and boss shoot checks
		public bool checkBoss(double x, double y, double s)
		{
			if (task == TASK.KEEP) {
				x -= pos_x;
				y -= pos_y;
				// Box test of ±214 by ±94 around the piece, done only while it is still fixed.
				if (x > -CHECK_BX && x < CHECK_BX && y > -CHECK_BY && y < CHECK_BY) {
					// set fall parameter
					mov_x = System.Math.Sin(body.rotation) * s;
					mov_y = System.Math.Cos(body.rotation) * -s;
					// Flips any velocity component that points toward the shot, e.g. a shot to the
					// right with a positive mov_x turns mov_x negative.
					if (x * mov_x > 0) {
						mov_x = -mov_x;
					}
					if (y * mov_y > 0) {
						mov_y = -mov_y;
					}
					task = TASK.AWAY;
					return true;
				}
			}
			return false;
		}

		// call fall
		public void setFall()
		{
			// Moves along the body's rotation at speed 4; rotation 0 gives mov_x 0 and mov_y -4.
			mov_x = System.Math.Sin(body.rotation) * SPEED_FALL;
			mov_y = System.Math.Cos(body.rotation) * -SPEED_FALL;
			task = TASK.FALL;
		}
	}
}
