/*
 * Keeps the live explosion animations, hit sparks and floating score digits, and updates and draws
 * them as lists. When a point lies inside an active explosion, check scores a chain through the
 * game info object, spawns a new explosion one chain step higher and shows the returned score as
 * digits. One shared parameter object is filled with position and digit data before each new cell
 * is built. Each explosion plays a sound chosen by its chain step, panned by its x position.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using jalvator.easy;

namespace jalvator.game
{
    public class EnemyExpl
    {
        public const double CHECK_R = 48.0;		// 爆発する当たり判定の大きさ
        /// <summary>
        /// Digits shown per number; higher digits are dropped, so 12345 shows as 2345.
        /// </summary>
        protected const int NUM_MAX = 4;		// 爆発数字の桁数
        
        /// <summary>
        /// Horizontal spacing between digits, also used to centre the number.
        /// </summary>
        protected const float FONT_SIZE = 28.0f;

        /// <summary>
        /// Reused for every new cell; the explosion cell and boss digit constructors copy position
        /// and offset out of it, so later changes do not move them.
        /// </summary>
        protected EnemyExplParam param;
        private   List<EnemyExplCell>   expls;
        private   List<EnemyExplHit>    hits;
        protected List<EnemyExplNum>    nums;

        protected int[] num_tbl;

        private EasySound snd;
        private GameInfo ginf;

        //------------------------------------------------------------
        //	コンストラクタ
        //------------------------------------------------------------
        public EnemyExpl( AppBaseParam p )
        {
            snd = p.snd;
            ginf = p.ginf;
            param = new EnemyExplParam();
            param.spb = p.spb;
            param.tex = p.sptex;
            param.layer = 0.29f;
            expls = new List<EnemyExplCell>();
            hits  = new List<EnemyExplHit>();
            nums  = new List<EnemyExplNum>();
            num_tbl = new int[NUM_MAX];
        }

        //------------------------------------------------------------
        //	初期化
        //------------------------------------------------------------
        public void init()
        {
            expls.Clear();
            hits.Clear();
            nums.Clear();
        }

        //------------------------------------------------------------
        //	更新
        //	＜＜引数＞＞　pt	： Fps Box Game Time
        //------------------------------------------------------------
        public void update( int pt )
        {
            // All three lists advance by the same time pt; each cell's update doubles as the
            // removal test and returns true once its display has ended.
            Extensions.RemoveAll( expls,
                delegate( EnemyExplCell cell )
                {
                    return cell.update( pt );
                }
            );
            Extensions.RemoveAll( hits,
                delegate( EnemyExplHit cell )
                {
                    return cell.update( pt );
                }
            );
            Extensions.RemoveAll( nums,
                delegate( EnemyExplNum cell )
                {
                    return cell.update( pt );
                }
            );
        }

        //------------------------------------------------------------
        //	描画（パーティクルを使わないやつ）
        //------------------------------------------------------------
        public void drawA()
        {
        }

        //------------------------------------------------------------
        //	描画（パーティクルを使うやつ）
        //------------------------------------------------------------
        public void drawB()
        {
            // 爆発アニメーションの表示
            foreach( EnemyExplCell cell in expls )
            {
                cell.draw();
            }

            foreach( EnemyExplHit cell in hits )
            {
                cell.draw();
            }

            // 爆発時の数字表示
            foreach( EnemyExplNum cell in nums )
            {
                cell.draw();
            }
        }

        //------------------------------------------------------------
        //	爆発チェック
        //------------------------------------------------------------
        public bool check( double x, double y, double c )
        {
            // Only the first explosion containing the point counts, and returning right after
            // setExpl adds to expls keeps the foreach from going on over the changed list.
            foreach( EnemyExplCell cell in expls )
            {
                int num = cell.check( x, y, c );
                if( num > 0 )
                {
                    int score;

                    ginf.setHit();
                    // The cell's chain number (at least 1) drives scoring, the returned score is
                    // what is displayed, and setExpl(num) makes the next explosion report num + 1.
                    score = ginf.addScoreChain( num );
                    ginf.setChain( num );
                    setExpl( num, x, y );
                    setNum( score );
                    return true;
                }
            }
            return false;
        }

        //------------------------------------------------------------
        //	爆発をセット
        //------------------------------------------------------------
        public void setExpl( int num, double x, double y )
        {
            // A negative num is the boss or hatch case: it plays the boss sound and is stored as
            // 0, so its cell reports chain 1. Otherwise num 0 plays EXPL_1, num 17 plays EXPL_18,
            // and anything from 18 up stays on EXPL_18.
            if( num < 0 )
            {
                // ボスの爆発
                snd.playSE( SE_NO.BOSS_EXPL, x, y );
                num = 0;
            }
            else if( num < 18 )
            {
                // 普通の爆発
                snd.playSE( SE_NO.EXPL_1+num, x, y );
            }
            else
            {
                // 死んだ爆発
                snd.playSE( SE_NO.EXPL_18, x, y );
            }

            param.x = (float)x;
            param.y = (float)y;
            expls.Add( new EnemyExplCell( param, num ) );
        }

        //------------------------------------------------------------
        //	連結数字のセット
        //------------------------------------------------------------
        private void setNum( int num )
        {
            int cnt = 0;

            do
            {
                // Digits are collected lowest first; the do-while means a score of 0 still yields
                // one digit.
                num_tbl[cnt++] = num % 10;
                num = num / 10;
            } while( (cnt != NUM_MAX) && (num > 0) );

            // 数字を足して行って、真ん中を表示するx座標を求める
            param.l = (cnt - 1)*FONT_SIZE*-0.5f;

            // param.l starts at -(cnt-1)*14 so digits 28 apart centre on x: three digits sit at
            // -28, 0 and 28. Reading num_tbl down from cnt-1 emits the most significant digit
            // first, at the left.
            while( cnt > 0 )
            {
                // 下の桁から数字を設定
                param.num = '0'+num_tbl[--cnt];
                nums.Add( new EnemyExplNum( param ) );
                param.l += FONT_SIZE;
            }
        }

        //------------------------------------------------------------
        //	爆発していない時はtrue
        //------------------------------------------------------------
        public bool isClear()
        {
            // Only explosion animations count; hit sparks and digits may still be showing.
            return (expls.Count == 0);
        }

        //------------------------------------------------------------
        //	ハッチの爆発と数字設定
        //------------------------------------------------------------
        public void setExplHatch( double x, double y )
        {
            // The hatch adds the fixed HATCH score rather than a chain score, and -1 selects the
            // boss explosion sound.
            ginf.addScore( SCORE_PTS.HATCH );
            setExpl( -1, x, y );
            setNum( (int)SCORE_PTS.HATCH );
        }

        //------------------------------------------------------------
        //	ボスの爆発数字連結、グラフィック演出
        //------------------------------------------------------------
        public void setBoss( int num, double x, double y )
        {
            param.x = (float)x;
            param.y = (float)y;
            // Taken before the digit loop reduces num to 0; scores of 1000 or more get the large,
            // slower, stationary digits.
            bool mode = (num >= 1000);

            int cnt = 0;

            do
            {
                num_tbl[cnt++] = num % 10;
                num = num / 10;
            } while( (cnt != NUM_MAX) && (num > 0) );

            // 数字を足して行って、真ん中を表示するx座標を求める
            param.l = (cnt-1)*FONT_SIZE*-0.5f;

            while( cnt > 0 )
            {
                // 下の桁から数字を設定
                param.num = '0'+num_tbl[--cnt];
                nums.Add( new EnemyExplNumS( param, mode ) );
                param.l += FONT_SIZE;
            }
        }

        //------------------------------------------------------------
        //	設定
        //------------------------------------------------------------
        public void setHit( double x, double y )
        {
            // Sparks appear 16 to the right of the given x.
            param.x = (float)x+16.0f;
            param.y = (float)y;
            hits.Add( new EnemyExplHit( param ) );
        }
    }
}
