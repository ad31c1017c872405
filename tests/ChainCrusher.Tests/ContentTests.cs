using Microsoft.Xna.Framework;
using jalvator.game;
using Xunit;

namespace ChainCrusher.Tests
{
    public class ContentTests
    {
        // the cells the sprites and texts cut from the loaded placeholder art
        [Fact]
        public void SpTextureCellsFollowTheLoadOrder()
        {
            using (GameRunner g = new GameRunner())
            {
                g.Frames(1);                                    // LoadContent: every screen's art loads
                SpTexture tex = g.Get<SpTexture>("sptex");
                // 'A' is added as its character code, so each letter's cell lies that many cells
                // after the font's first cell.
                Rectangle a = tex.getCell(tex.getNo((int)SPRITE_NO.font_w) + 'A').rect;
                Assert.Equal(new Rectangle(32, 128, 32, 32), a);
                // Rows and cells are counted from each sprite's first cell, so these checks break
                // if the art is loaded in another order.
                Assert.Equal(new Rectangle(0, 192, 1024, 64), tex.getCell(tex.getNo(26) + 3).rect);      // sp_clear row 3
                Assert.Equal(new Rectangle(64, 0, 64, 64), tex.getCell(tex.getNo((int)SPRITE_NO.enemy_6) + 1).rect);
                Assert.Equal(tex.getNo((int)SPRITE_NO.BG_DEADLBAR) + 36, tex.getNo(18));                // sp_dline: 4x9 cells
                Assert.Equal(512, tex.getCell(tex.getNo(30)).tex.Width);
            }
        }
    }
}
