/*
 * Counts update calls and, once accumulated game time reaches 1000 ms, stores that count in fps
 * and restarts both counters.
 */
using Microsoft.Xna.Framework;

namespace jalvator.easy
{
	public class EasyFps
	{
		double cnt_time;		
		int cnt_frame;
		public int fps;
		public EasyFps()
		{
			cnt_frame = 0;
			cnt_time = 0.0;
			fps = 0;
		}

		public void update( GameTime gt )
		{
			cnt_frame++;
			cnt_time += gt.ElapsedGameTime.Milliseconds;
			if( cnt_time >= 1000 )
			{
				fps = cnt_frame;
				cnt_time = 0;
				cnt_frame = 0;
			}
		}
	}
}
