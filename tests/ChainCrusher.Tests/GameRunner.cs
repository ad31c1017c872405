using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading;
using System.IO;
using System.Reflection;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;
using jalvator.game;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ChainCrusher.Tests
{
    // AppMain as Program builds it, with the virtual pad, stepped frame by frame (needs a display: xvfb-run)
    public sealed class GameRunner : IDisposable
    {
        /// <summary>
        /// Every runner sets a process-wide env var and shares static sound state. Tests must run
        /// one at a time, as the assembly attribute makes them.
        /// </summary>
        public readonly AppMain Game;
        public readonly VirtualPad Pad;
        public readonly string SaveDir;
        private readonly object platform;
        private readonly MethodInfo pump;
        /// <summary>
        /// These are private MonoGame fields. If one is renamed, GetField gives null and Frames
        /// fails with NullReferenceException.
        /// </summary>
        private static readonly FieldInfo gameTimer = typeof(Game).GetField("_gameTimer", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo previousTicks = typeof(Game).GetField("_previousTicks", BindingFlags.NonPublic | BindingFlags.Instance);
        private static readonly FieldInfo accumulated = typeof(Game).GetField("_accumulatedElapsedTime", BindingFlags.NonPublic | BindingFlags.Instance);

        public GameRunner(string saveDir = null)
        {
            // A fresh temp dir per runner keeps saves from leaking between tests.
            SaveDir = saveDir ?? Path.Combine(Path.GetTempPath(), "cc-test-" + Guid.NewGuid().ToString("N"));
            // The variable is process-wide, so each new runner replaces the one set by the
            // previous runner.
            Environment.SetEnvironmentVariable("CHAINCRUSHER_SAVE_DIR", SaveDir);
            Game = new AppMain();
            Pad = new VirtualPad(Game);
            Game.Components.Add(Pad);
            platform = typeof(Game).GetField("Platform", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
            pump = platform.GetType().GetMethod("SdlRunLoop", BindingFlags.NonPublic | BindingFlags.Instance);
        }

        // n frames of 1/60 s game time each: one Update per frame, however fast or slow the machine is
        public void Frames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                // Pumps the platform's SDL event loop once, as RunOneFrame does not.
                pump.Invoke(platform, null);
                Stopwatch timer = (Stopwatch)gameTimer.GetValue(Game);
                if (timer != null)
                {
                    // With the last tick set to now and exactly one target step accumulated, the
                    // fixed-step loop runs one Update. The timer is null before the first tick.
                    previousTicks.SetValue(Game, timer.Elapsed.Ticks);
                    accumulated.SetValue(Game, Game.TargetElapsedTime);
                }
                Game.RunOneFrame();
            }
        }

        /// <summary>
        /// frames is how long the game runs after the tap before the next call.
        /// </summary>
        public void Press(Keys key, int frames = 6)
        {
            Pad.Tap(key);
            Frames(frames);
        }

        // one press after another, as a player steps through a menu
        public void PressEach(params Keys[] keys)
        {
            foreach (Keys k in keys)
                Press(k);
        }

        public T Get<T>(string field)
        {
            // A misspelled field name makes GetField return null and throws
            // NullReferenceException.
            return (T)typeof(AppMain).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game);
        }

        // the parts every screen is built from, as AppMain hands them on
        public AppBaseParam Param()
        {
            return new AppBaseParam(Game.Content, Game.GraphicsDevice, Get<SpriteBatch>("spriteBatch"), Get<SpTexture>("sptex"),
                Get<EasyPad>("pad"), Get<EasySound>("sound"), Get<EasyGuide>("guide"), Get<EasyStorage>("storage"),
                Get<GameInfo>("gameinfo"), Get<ScoreBoard>("scboard"), Get<Award>("award"), Get<EasySpriteFade>("scrfade"),
                Get<EasyFps>("fps"));
        }

        // a private field of one of the game's objects
        public static T Field<T>(object o, string name)
        {
            // Base types are walked because GetField does not return private fields declared on a
            // base class.
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
                if (f != null)
                    return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        // Answers the Guide's message box, a real dialog, as a player clicking the button (0: left, 1: right)
        public static Thread AnswerBox(int button)
        {
            Thread t = new Thread(() =>
            {
                // It polls 100 times at 100 ms. If no window titled Warning shows up, it returns
                // without clicking.
                for (int i = 0; i < 100; i++)
                {
                    Thread.Sleep(100);
                    // xwininfo prints geometry as WxH+X+Y. Groups 3 and 4 are the window's X and
                    // Y.
                    Match m = Regex.Match(Shell("xwininfo -root -tree"), "\"Warning\".*?(\\d+)x(\\d+)\\+(\\d+)\\+(\\d+)");
                    if (!m.Success)
                        continue;
                    int x = int.Parse(m.Groups[3].Value), y = int.Parse(m.Groups[4].Value);
                    // The offsets from the window's corner land on the left or the right button.
                    Shell("xdotool mousemove " + (x + (button == 0 ? 54 : 143)) + " " + (y + 72) + " click 1");
                    return;
                }
            });
            t.Start();
            return t;
        }

        private static string Shell(string command)
        {
            // Needs bash, xwininfo and xdotool on the path.
            Process p = Process.Start(new ProcessStartInfo("bash", new[] { "-c", command }) { RedirectStandardOutput = true });
            string output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return output;
        }

        // AppMain called Exit()
        public bool Exited { get { return Field<int>(platform, "_isExiting") > 0; } }

        public APP_CALL Screen { get { return Get<APP_CALL>("app_call"); } }

        // frames until the screen is reached and opened, at most max
        public bool WaitFor(APP_CALL screen, int max = 1200)
        {
            for (int i = 0; i < max && Screen != screen; i++)
                Frames(1);
            // One more frame lets the screen open after the switch. The result is false if max
            // frames pass first.
            Frames(1);
            return Screen == screen;
        }

        // boot, PRESS START, sign-in, storage, loads: the title
        public void ToTitle()
        {
            Assert.True(WaitFor(APP_CALL.START));
            // 90 frames on the start screen before Enter is pressed.
            Frames(90);
            Press(Keys.Enter);
            Assert.True(WaitFor(APP_CALL.TITLE));
            Frames(60);
        }

        // One program has one Game; the tests make many, so the sound system outlives each of them
        public void Dispose()
        {
            FieldInfo state = typeof(Microsoft.Xna.Framework.Audio.SoundEffect).GetField("_systemState", BindingFlags.NonPublic | BindingFlags.Static);
            object initialized = state.GetValue(null);
            // The sound state is swapped out only around Game.Dispose and put back after, so the
            // next Game finds it as this one left it.
            state.SetValue(null, Enum.ToObject(state.FieldType, 0));
            Game.Dispose();
            state.SetValue(null, initialized);
        }
    }
}
