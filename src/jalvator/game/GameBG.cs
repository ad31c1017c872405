/*
 * Scrolling game background made of two 1280-wide screens side by side, plus a star layer and a
 * drifting planet. Both screens share one scroll distance. When the distance passes a page width
 * it wraps and the page index flips, and setTex swaps which texture sits on the left so the scroll
 * continues without a jump. demo drives a speed ramp for the intro, update scrolls at game speed,
 * and reset or resetEV start a new planet.
 */
namespace jalvator.game;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

public class GameBG : EasySpriteTexture {
    // 背景画像情報
    private enum GameBGtexure {
        galaxy_1,
        galaxy_2,
        max
    }
    private const int PAGE_SIZE_X = 1280;
    private const int SPEED_DEMO_LOW = 4;
    private const int SPEED_DEMO_HI  = 8;
    private const int SPEED_GAME = 1;

    // 地球テーブル
    private int[] maptbl = new int[] {
        0, 1, 2, 3, 4, 5, 6,
        0, 7, 8, 9, 10, 11, 12,
        0, 13, 14, 15, 16, 17, 18
    };

    // ステージ背景情報
    private GameBGscreen[] screen;
    private GameBGstar star;
    private BGplanet planet;
    /// <summary>
    /// Index of the screen that holds cells[0]; it flips between 0 and 1 on each wrap.
    /// </summary>
    private int scl_page;
    /// <summary>
    /// Scroll offset in pixels, kept within 0..1279 by the wrap.
    /// </summary>
    private int scl_dist;


    public GameBG(AppBaseParam p) : base(p.cont, 2)  {
        // 背景画像情報初期化
        screen = new GameBGscreen[2];
        screen[0] = new GameBGscreen(p.spb);
        screen[1] = new GameBGscreen(p.spb);

        star = new GameBGstar(p);

        // 背景画像読込
        base.load("sprite\\bg_galaxy_1");
        base.load("sprite\\bg_galaxy_2");

        // 惑星初期化
        planet = new BGplanet(p);
    }

    // 背景テクスチャの登録
    private void setTex() {
        screen[scl_page].setTex(base.cells[0].tex);
        // Page 0 puts cells[0] on screen 0 and cells[1] on screen 1. After a flip, screen 0 gets
        // cells[1], the texture that was just on the right.
        screen[scl_page^1].setTex(base.cells[1].tex);
    }

    // 背景初期化
    public void init() {
        scl_page = 0;
        scl_dist = 0;
        setTex();
        // Screen 1 sits one page to the right of screen 0; setPos adds this base to every offset.
        screen[1].base_x = PAGE_SIZE_X;
        star.init();
        planet.init();
    }

    // デモ中の星描画
    public void demo(int pt) {
        int spd;

        // Stars update until pt reaches 3500 and are cleared after that.
        if(pt < 3500) {
            star.update(pt);
        } else {
            star.clear();
        }
        if(pt < 1000) {
            spd = SPEED_DEMO_LOW;
        } else if(pt < 3000) {
            spd = SPEED_DEMO_HI;
        } else {
            // From 3000 on, the speed drops one step per 64: pt 3200 gives 8 - 3 = 5. From 3512 on
            // the result is 0 or less, so it is clamped to 1.
            spd = SPEED_DEMO_HI - ((pt-3000)/64);
            if(spd < SPEED_GAME) {
                spd = SPEED_GAME;
            }
        }
        scl_dist += spd;
        // Speeds stay far below 1280, so at most one page is crossed per call and a single
        // subtraction is enough.
        if(scl_dist >= PAGE_SIZE_X) {
            scl_dist -= PAGE_SIZE_X;
            scl_page ^= 1;
            setTex();
        }
        screen[0].setPos(-scl_dist);
        screen[1].setPos(-scl_dist);
    }

    public void reset(int round) {
        planet.reset(round);
    }

    public void resetEV(int round) {
        // maptbl has 21 entries and rounds wrap around it. The 0 entries at indices 0, 7 and 14
        // show no planet. Round 8 gives 7, which BGplanet maps to its table entry 6.
        planet.reset(maptbl[round % maptbl.Length]);
    }

    // 背景制御
    public void update() {
        planet.update();
        scl_dist += SPEED_GAME;
        if(scl_dist >= PAGE_SIZE_X) {
            scl_dist -= PAGE_SIZE_X;
            scl_page ^= 1;
            setTex();
        }
        screen[0].setPos(-scl_dist);
        screen[1].setPos(-scl_dist);
    }

    // 背景描画
    public void draw() {
        screen[0].draw();
        screen[1].draw();
    }

    // 星描画
    public void drawSP() {
        star.draw();
    }

    // 惑星描画
    public void drawSPB() {
        planet.draw();
    }
}

public class GameBGscreen {
    public Point size;
    /// <summary>
    /// Horizontal offset added to every position passed to setPos.
    /// </summary>
    public int base_x;

    private SpriteBatch spb;
    private Texture2D tex;
    private Vector2 pos;
    private Vector2 origin;
    private Color color;


    public GameBGscreen(SpriteBatch spb) {
        this.spb = spb;
        pos = new Vector2(0,0);
        origin = new Vector2(0,0);
        color = new Color(255,255,255,255);
        size = new Point(0,0);
        base_x = 0;
    }

    /// <summary>
    /// Must be called before draw; size is taken from this texture.
    /// </summary>
    public void setTex(Texture2D tex) {
        this.tex = tex;
        size.X = tex.Width;
        size.Y = tex.Height;
    }

    public void setPos(int x) {
        pos.X = base_x + x;
    }

    public void draw() {
        // Draws unscaled from a top-left origin at layer depth 1.0.
        spb.Draw(tex, pos, null, color,
                0.0f, origin, 1.0f, SpriteEffects.None, 1.0f);
    }
}
