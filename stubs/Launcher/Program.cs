// Stand-in launcher: the real AppMain, with the keyboard playing the missing Xbox controller.
using Microsoft.Xna.Framework;
using jalvator.game;

namespace ChainCrusherLauncher
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (AppMain game = new AppMain())
            {
                game.Components.Add(new VirtualPad(game));
                game.Run();
            }
        }
    }
}
