using System;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using jalvator.game;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChainCrusher.Tests
{
    // AppMain as Program builds it, with the virtual pad, stepped frame by frame (needs a display: xvfb-run)
    public sealed class GameRunner : IDisposable
    {
        public readonly AppMain Game;
        public readonly VirtualPad Pad;
        public readonly string SaveDir;
        private readonly object platform;
        private readonly MethodInfo pump;

        public GameRunner(string saveDir = null)
        {
            SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "cc-test-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("CHAINCRUSHER_SAVE_DIR", SaveDir);
            Game = new AppMain();
            Pad = new VirtualPad(Game);
            Game.Components.Add(Pad);
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            pump = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                pump.Invoke(platform, null);
                Game.RunOneFrame();
            }
        }

        public void Press(Keys key)
        {
            Pad.Tap(key);
            Frames(6);
        }

        public T Get<T>(string field)
        {
            return (T)typeof(AppMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        }

        public APP_CALL Screen { get { return Get<APP_CALL>("app_call"); } }

        // frames until the screen is reached, at most max
        public bool WaitFor(APP_CALL screen, int max = 1200)
        {
            for (int i = 0; i < max && Screen != screen; i++)
                Frames(1);
            return Screen == screen;
        }

        // boot, PRESS START, sign-in, storage, loads: the title
        public void ToTitle()
        {
            Assert.True(WaitFor(APP_CALL.START));
            Frames(90);
            Press(Keys.Enter);
            Assert.True(WaitFor(APP_CALL.TITLE));
            Frames(60);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }
}
