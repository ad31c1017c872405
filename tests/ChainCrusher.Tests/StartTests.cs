/*
 * Boots a game and checks that it is still at BOOT after 10 frames. It then checks that ToTitle
 * reaches the title with a signed-in gamer at GameInfo's id, a SaveData folder in the runner's
 * save folder, and trial mode on.
 */
using System.IO;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using jalvator.game;
using Xunit;

namespace ChainCrusher.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartReachesTitleWithProfileAndSaveFolder()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Frames(10);
                Assert.Equal(APP_CALL.BOOT, g.Screen);
                g.ToTitle();
                Assert.NotNull(Gamer.SignedInGamers[g.Get<GameInfo>("gameinfo").id]);
                Assert.True(Directory.Exists(Path.Combine(g.SaveDir, "SaveData")));
                Assert.Equal(SYSAPPTYPE.TRIAL, AppMain.appType);
            }
        }
    }
}
