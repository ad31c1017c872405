/*
 * Builds text on screen out of one sprite cell per character, all taken from a shared sprite
 * texture. The three-argument init picks the font's base cell through setTexture, which also reads
 * the glyph size from that cell's rectangle, and places the cursor. drawText and drawNumR then
 * append cells at the moving cursor pos. draw, scroll, changeAlpha and changeGray act on every
 * cell added so far. clear drops the cells and returns the cursor to base_pos, keeping the font
 * and layer.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.Storage;
using jalvator.game;

namespace jalvator.easy
{
    public class EasySpriteText
    {
        public const float LAYER = 0.1f;
        public const float FONT_SIZE = 32;

        protected SpriteBatch spb;
        protected EasySpriteTexture sptex;

        public List<EasySpriteTextCell> cells;
        public bool display_enable;

        public Vector2 base_pos;

        protected Vector2 pos;
        /// <summary>
        /// Index of the texture cell for character code 0; addCell finds each glyph at this index
        /// plus its character code.
        /// </summary>
        protected int tx_chr;
        /// <summary>
        /// Horizontal advance per character, taken from the base cell's width once setTexture has
        /// run.
        /// </summary>
        protected float fc_size_x;
        protected float fc_size_y;
        /// <summary>
        /// Only Y grows: one line height per drawText or drawNumR call and one per newline. X is
        /// only ever reset to 0.
        /// </summary>
        public Vector2 size;

        protected float layer = LAYER;

        public EasySpriteText(SpriteBatch spb, EasySpriteTexture sptex)
        {
            this.spb = spb;
            this.sptex = sptex;

            cells = new List<EasySpriteTextCell>();

            base_pos = new Vector2(0, 0);
            pos = new Vector2(0, 0);
            size = new Vector2(0, 0);
        }

        /// <summary>
        /// Resets font and size to defaults but leaves the cursor pos and layer as they were, so
        /// use clear or the three-argument init to move the cursor.
        /// </summary>
        public void init()
        {
            cells.Clear();

            display_enable = true;
            base_pos.X = 0;
            base_pos.Y = 0;
            tx_chr = 0;
            fc_size_x = FONT_SIZE;
            fc_size_y = FONT_SIZE;
            size.X = 0;
            size.Y = 0;
        }

        public void init(int tno, Vector2 pos, float layer)
        {
            // Order matters: init() puts FONT_SIZE into the glyph sizes first, then setTexture
            // overwrites them with the real cell size.
            init();
            setTexture(tno);
            base_pos.X = pos.X;
            base_pos.Y = pos.Y;
            this.pos.X = pos.X;
            this.pos.Y = pos.Y;
            this.layer = layer;
        }

        public void clear()
        {
            cells.Clear();
            pos.X = base_pos.X;
            pos.Y = base_pos.Y;

            size.X = 0;
            size.Y = 0;
        }

        public virtual void draw()
        {
            foreach (EasySpriteTextCell cell in cells)
            {
                cell.draw(spb);
            }
        }

        protected void setTexture(int no)
        {
            tx_chr = sptex.getNo(no);
            fc_size_x = sptex.getCell(tx_chr).rect.Width;
            fc_size_y = sptex.getCell(tx_chr).rect.Height;
        }

        protected void addCell(char c)
        {
            // The character code is an offset from tx_chr, e.g. 'A' (65) uses cell tx_chr + 65.
            EasySpriteTextCell sp = new EasySpriteTextCell(sptex.getCell(tx_chr + c));
            sp.init(pos, layer);
            cells.Add(sp);
        }

        public void drawText(string str)
        {
            // lf is 0 in normal mode; after a '\b' it is 1 and the next character is shifted down
            // 32 codes, e.g. "\bA" places cell tx_chr + 33.
            int lf = 0;
            size.Y += fc_size_y;
            foreach (char c in str)
            {
                switch (lf)
                {
                    case 0:
                        // Control codes other than '\b' and '\n' are dropped and do not move the
                        // cursor.
                        if (c < 32)
                        {
                            switch (c)
                            {
                                case '\b':
                                    lf = 1;
                                    continue;
                                case '\n':
                                    pos.X = base_pos.X;
                                    pos.Y += fc_size_y;
                                    size.Y += fc_size_y;
                                    continue;
                                default:
                                    continue;
                            }
                        }
                        {
                            // Codes 128 and above are skipped without advancing.
                            if (c >= 128)
                            {
                                continue;
                            }
                            addCell(c);
                            pos.X += fc_size_x;
                            continue;
                        }
                    case 1:
                        addCell((char)(c - 32));
                        pos.X += fc_size_x;
                        lf = 0;
                        continue;
                    default:
                        continue;
                }
            }
        }


        /// <summary>
        /// Writes num right-aligned in a field of max cells starting at the cursor, then leaves the
        /// cursor at the field's right edge. Example with pos.X = 0, fc_size_x = 32, num = 42, max
        /// = 4: g = 128, '2' goes at 96, '4' at 64, and pos.X ends at 128.
        /// </summary>
        public void drawNumR(int num, int max)
        {
            size.Y += fc_size_y;

            // A minus sign takes one cell and pushes the whole field right by one cell width.
            if (num < 0)
            {
                addCell('-');
                pos.X += fc_size_x;
                num = -num;
            }

            float g = pos.X + max * fc_size_x;
            pos.X = g;

            // do/while ensures 0 still prints a single '0'.
            do
            {
                pos.X -= fc_size_x;
                addCell((char)('0' + (num % 10)));
                num /= 10;
            }
            while (num > 0);

            pos.X = g;
        }

        /// <summary>
        /// Moves cells already placed; the cursor is not moved, so text added later starts from the
        /// old coordinates.
        /// </summary>
        public void scroll(float x, float y)
        {
            foreach (EasySpriteTextCell cell in cells)
            {
                cell.scroll(x, y);
            }
        }

        public void changeAlpha(int a)
        {
            // The int is cast to byte, so values outside 0–255 wrap under the default unchecked
            // conversion.
            byte aa = (byte)a;
            foreach (EasySpriteTextCell cell in cells)
            {
                cell.setAlpha(aa);
            }
        }

        public void changeGray(int c)
        {
            byte cc = (byte)c;
            foreach (EasySpriteTextCell cell in cells)
            {
                cell.setGray(cc);
            }
        }
    }
}
