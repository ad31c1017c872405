/*
 * Exercises the booted game's EasySound. One test switches, pauses and stops BGM and makes SE and
 * voice calls; the other reaches the private getCue through reflection and checks how explosion
 * sounds map onto rotating cue numbers.
 */
using System.Reflection;
using jalvator.easy;
using Xunit;

namespace ChainCrusher.Tests
{
    // EasySound on the placeholder XACT project
    public class SoundTests
    {
        [Fact]
        public void BgmSwitchesPausesAndStops()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Frames(2);
                EasySound snd = g.Get<EasySound>("sound");
                snd.playBGM(BGM_NO.GAME);
                // The test calls update after each playBGM before it asks isBGM.
                snd.update();
                Assert.True(snd.isBGM());
                snd.playBGM(BGM_NO.GAME5);
                snd.update();
                Assert.True(snd.isBGM());
                snd.pauseBGM(true);
                // A paused BGM still counts as playing.
                Assert.True(snd.isBGM());
                snd.pauseBGM(false);
                snd.stopBGM();
                Assert.False(snd.isBGM());
                // These calls have no asserts; the test only needs them to run without throwing.
                snd.playSE(SE_NO.DECIDE);
                snd.playSE(SE_NO.EXPL_18, 640, 360);
                snd.playVOICE(VOICE_NO.PAUSE_ON);
                snd.playVOICE(VOICE_NO.PAUSE_OFF);
            }
        }

        [Fact]
        public void ExplosionsRotateOverFourChannels()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Frames(1);
                EasySound snd = g.Get<EasySound>("sound");
                MethodInfo getCue = typeof(EasySound).GetMethod("getCue", BindingFlags.NonPublic | BindingFlags.Instance);
                int[] got = new int[5];
                // Five calls for the same sound; the fifth returns the same cue as the first,
                // after going round four channels.
                for (int i = 0; i < 5; i++)
                    got[i] = (int)getCue.Invoke(snd, new object[] { SE_NO.EXPL_3 });
                Assert.Equal(new[] { 24, 25, 26, 23, 24 }, got);          // BOSS_EXPL(11) + 3*4 + channel
                // BOSS_BODY keeps a single fixed cue, 10, with no rotation.
                Assert.Equal(10, (int)getCue.Invoke(snd, new object[] { SE_NO.BOSS_BODY }));
                Assert.Equal(12, (int)getCue.Invoke(snd, new object[] { SE_NO.BOSS_EXPL }));   // boss explosions rotate too
            }
        }
    }
}
