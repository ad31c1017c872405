using jalvator.game;

namespace ChainCrusherEV
{
	static class Program
	{
		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main( string[] args )
		{
			// Disposing the game after Run returns releases it, even on an exception.
			using( AppMain game = new AppMain() )
			{
				game.Run();
			}
		}
	}
}
