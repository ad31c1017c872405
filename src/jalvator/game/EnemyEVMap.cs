/*
 * Supplies per-round enemy spawn tables and generators for an enemy map, and turns random table
 * entries into concrete enemy types. EnemyEVMap.EnemyMapInit builds the generator array, getMap
 * selects one round's table, and checkType turns a RND or RND2 entry into one of the types 0 to 5.
 * That choice is limited by the apr_f bitmask of types already met as fixed entries. init clears
 * the mask, so after it random entries can only draw types that later fixed entries mark again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;

namespace jalvator.game
{
	public class EnemyEVMap:EnemyMap
	{
		/// <summary>
		/// There is one table per round, indexed by getMap's round, so valid rounds are 0 to 6.
		/// Each entry pairs two numbers with a MapType, and every table closes with an END entry.
		/// The tables at index 4 and 6 also hold a BOSS entry before their last one.
		/// </summary>
		private Param[][] mapData = new Param[][]{
			//データ初期
			new Param[]{
				new Param(3000,0,MapType.AIM),
				new Param(1000,5,MapType.AIM),
				new Param(950,5,MapType.STR),
				new Param(900,6,MapType.AIM),
				new Param(850,6,MapType.RUSH),
				new Param(800,7,MapType.STR),
				new Param(750,7,MapType.AIM),
				new Param(700,8,MapType.RUSH),
				new Param(650,8,MapType.RND),
				new Param(600,9,MapType.RND),
				
				new Param(950,5,MapType.AIM),
				new Param(900,5,MapType.STR),
				new Param(850,5,MapType.RUSH),
				new Param(800,6,MapType.RUSH),
				new Param(750,6,MapType.STR),
				new Param(700,7,MapType.AIM),
				new Param(650,7,MapType.RND),
				new Param(600,8,MapType.RND2),
				new Param(500,8,MapType.RUSH),
				new Param(1000,0,MapType.BOSS),
				new Param(0,0,MapType.END),
			},
			//データ1
			new Param[]{
				new Param(900,6,MapType.AIM),
				new Param(850,7,MapType.SIN),
				new Param(800,7,MapType.RUSH),
				new Param(750,8,MapType.AIM),
				new Param(700,8,MapType.SIN),
				
				new Param(675,9,MapType.STR),
				new Param(650,10,MapType.RUSH),
				new Param(625,11,MapType.STR),
				new Param(600,12,MapType.RND2),
				new Param(575,13,MapType.RND2),
				
				new Param(850,7,MapType.RND2),
				new Param(800,7,MapType.RND2),
				new Param(750,8,MapType.STR),
				new Param(700,8,MapType.RUSH),
				new Param(675,9,MapType.STR),
				
				new Param(650,10,MapType.SIN),
				new Param(625,11,MapType.RND2),
				new Param(600,12,MapType.RND2),
				new Param(575,13,MapType.RUSH),
				new Param(900,0,MapType.BOSS),
				new Param(0,0,MapType.END),
			},
			//データ2
			new Param[]{
				new Param(900,7,MapType.AIM),
				new Param(850,8,MapType.VTEX),
				new Param(800,9,MapType.SIN),
				new Param(750,10,MapType.RND2),
				new Param(700,11,MapType.VTEX),
				
				new Param(675,12,MapType.SIN),
				new Param(650,13,MapType.STR),
				new Param(625,14,MapType.RUSH),
				new Param(600,15,MapType.RND2),
				new Param(575,16,MapType.RUSH),
				
				new Param(800,16,MapType.RND2),
				new Param(750,7,MapType.STR),
				new Param(700,8,MapType.VTEX),
				new Param(675,9,MapType.RUSH),
				new Param(650,10,MapType.SIN),
				
				new Param(625,11,MapType.RND),
				new Param(600,12,MapType.RND2),
				new Param(575,14,MapType.VTEX),
				new Param(550,16,MapType.RUSH),
				new Param(900,0,MapType.BOSS),
				new Param(0,0,MapType.END),
			},
			//データ3
			new Param[]{
				new Param(800,10,MapType.AIM),
				new Param(800,8,MapType.REF),
				new Param(750,15,MapType.VTEX),
				new Param(700,20,MapType.SIN),
				new Param(650,25,MapType.RUSH),
				
				new Param(600,20,MapType.STR),
				new Param(550,25,MapType.RND),
				new Param(500,30,MapType.RND),
				new Param(450,35,MapType.REF),
				new Param(400,40,MapType.RND),
				
				new Param(700,15,MapType.AIM),
				new Param(675,20,MapType.REF),
				new Param(650,15,MapType.STR),
				new Param(625,20,MapType.SIN),
				new Param(600,15,MapType.RND),
				
				new Param(575,20,MapType.REF),
				new Param(550,25,MapType.STR),
				new Param(525,30,MapType.RUSH),
				new Param(500,10,MapType.RUSH),
				new Param(1000,0,MapType.BOSS),
				new Param(0,0,MapType.END),
			},
			//データ4
			new Param[]{
				new Param(750,12,MapType.SIN),
				new Param(500,8,MapType.REF),
				new Param(300,17,MapType.RUSH),
				new Param(250,22,MapType.RND),
				new Param(400,27,MapType.SIN),
				
				new Param(500,29,MapType.RND2),
				new Param(450,31,MapType.RND2),
				new Param(400,33,MapType.RND2),
				new Param(350,35,MapType.RND2),
				new Param(1000,0,MapType.BOSS),
				
				new Param(500,10,MapType.SIN),
				new Param(600,22,MapType.RUSH),
				new Param(500,17,MapType.AIM),
				new Param(600,22,MapType.RUSH),
				new Param(500,24,MapType.AIM),
				
				new Param(450,26,MapType.SIN),
				new Param(400,30,MapType.REF),
				new Param(350,30,MapType.VTEX),
				new Param(300,30,MapType.RUSH),
				new Param(1000,0,MapType.BOSS),
				new Param(0,0,MapType.END),
			},
			//データ5
			new Param[]{
				new Param(1000,10,MapType.RUSH),
				new Param(500,12,MapType.SIN),
				new Param(300,15,MapType.RND2),
				new Param(250,20,MapType.VTEX),
				new Param(400,25,MapType.RND2),
				
				new Param(500,20,MapType.AIM),
				new Param(450,25,MapType.RUSH),
				new Param(400,30,MapType.SIN),
				new Param(350,35,MapType.RND2),
				new Param(300,40,MapType.RND2),
				
				new Param(500,15,MapType.RND2),
				new Param(475,20,MapType.RND2),
				new Param(450,15,MapType.AIM),
				new Param(425,20,MapType.REF),
				new Param(400,15,MapType.RND2),
				
				new Param(375,20,MapType.RND2),
				new Param(350,25,MapType.VTEX),
				new Param(325,30,MapType.RUSH),
				new Param(300,30,MapType.SIN),
				new Param(1000,0,MapType.BOSS),
				new Param(0,0,MapType.END),
			},
			//データ6(ラスボス)
			new Param[]{
				new Param(1000,20,MapType.REF),
				new Param(900,20,MapType.REF),
				new Param(800,20,MapType.VTEX),
				new Param(700,20,MapType.RND2),
				new Param(600,20,MapType.RND2),
				
				new Param(500,20,MapType.SIN),
				new Param(400,15,MapType.RND2),
				new Param(300,15,MapType.VTEX),
				new Param(200,15,MapType.RND2),
				new Param(100,15,MapType.RND2),
				
				new Param(800,15,MapType.RUSH),
				new Param(700,20,MapType.RND2),
				new Param(600,15,MapType.STR),
				new Param(500,20,MapType.RND2),
				new Param(400,15,MapType.AIM),
				
				new Param(300,20,MapType.SIN),
				new Param(200,25,MapType.RUSH),
				new Param(1000,0,MapType.BOSS),
				new Param(100,30,MapType.VTEX),
				new Param(1000,0,MapType.BOSS),
				new Param(0,0,MapType.END),
			},
		};
		
		/// <summary>
		/// Bitmask of types met as fixed entries, one bit per type value. checkType sets the bits,
		/// and only types whose bit is set can be drawn for RND or RND2.
		/// </summary>
		private int apr_f;
		
		public EnemyEVMap(Enemy mgr):base(mgr)
		{
		}
		
		protected override void EnemyMapInit()
		{
			generate = new EnemyGenerate[8];
			generate[0] = new EnemyGenRushEV(mgr,rnd);		//Rush
			generate[1] = new EnemyGenRefEV(mgr,rnd);		//Ref
			generate[2] = new EnemyGenStrEV(mgr,rnd);		//Str
			generate[3] = new EnemyGenVertexEV(mgr,rnd);	//Vertex
			generate[4] = new EnemyGenAimEV(mgr,rnd);		//Aim
			generate[5] = new EnemyGenSinEV(mgr,rnd);		//Sin
			generate[6] = new EnemyGenBossEV(mgr,rnd);		//Boss
			// gen starts on the generator at the index equal to the value of MapType.BOSS.
			gen = generate[(int)MapType.BOSS];
		}
		
		public override void init()
		{
			// Clears every marked type, so random entries cannot resolve until fixed entries mark
			// some again.
			apr_f = 0;
		}
		
		protected override void getMap(int round)
		{
			// Keeps a reference to the shared table for that round, not a copy. A round outside 0
			// to 6 throws IndexOutOfRangeException.
			map = mapData[round];
		}
		
		/// <summary>
		/// Resolves the current type in place: RND and RND2 are replaced by a draw, and any other
		/// type is kept and marked in apr_f.
		/// </summary>
		protected override void checkType()
		{
			switch(type){
				// RND redraws from 0 to 5 until it gets a marked type that would not make three
				// equal types in a row with type_old[0] and type_old[1]. For example, if only STR
				// and AIM are marked and both previous types were AIM, only STR ends the loop.
				case MapType.RND:
					bool f = true;
					// The loop ends only once it draws a type that is marked and allowed. A random
					// entry therefore needs an earlier fixed entry to have marked a type that
					// passes the repeat check.
					while(f){
						type = (MapType)rnd.Next(6);
						if((apr_f&(1<<(int)type))!=0){
							f = (type_old[0]==type_old[1] && type_old[0]==type);
						}
					}
					break;
				// RND2 rejects any marked type equal to type_old[0]. With AIM and STR marked and a
				// previous AIM, it always yields STR.
				case MapType.RND2:
					f = true;
					while(f){
						type = (MapType)rnd.Next(6);
						if((apr_f&(1<<(int)type))!=0){
							f = (type_old[0]==type);
						}
					}
					break;
				default:
					// Bits for values 6 and above never affect a draw, because rnd.Next(6) yields
					// only 0 to 5.
					apr_f |= (1<<(int)type);
					break;
			}
		}
	}
}
