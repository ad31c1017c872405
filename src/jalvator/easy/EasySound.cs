/*
 * Loads XACT audio data and plays sound effects, voices and background music chosen by enum value.
 * The constructor creates the engine and banks, fetches one cue per simple effect plus four
 * rotating cues per explosion sound, and fetches every voice cue. BGM cues are fetched lazily on
 * the first update call, so update must run at least once before playBGM. update is also meant to
 * run every frame to pump the audio engine. Each play method fetches a cue again by name once it
 * is no longer prepared, and the positioned playSE maps a screen x coordinate onto a half circle
 * around the listener.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

namespace jalvator.easy
{
    /// <summary>
    /// Public effect ids: values 0 to 10 map one to one onto QUE_NO, while BOSS_EXPL (11) through
    /// EXPL_18 (29) are 19 explosion sounds that getCue turns into a slot offset, so their order
    /// must match the explosion switch in the constructor.
    /// </summary>
    public enum SE_NO
    {
        CSR_MOVE = 0,
        DECIDE,
        CANCEL,
        FEED,
        AWARD,
        CRASH,
        SHOT,
        FREEZ,
        CORRUPT,
        BONUS,
        BOSS_BODY,
        BOSS_EXPL,
        EXPL_1, EXPL_2, EXPL_3, EXPL_4, EXPL_5, EXPL_6, EXPL_7, EXPL_8, EXPL_9,
        EXPL_10, EXPL_11, EXPL_12, EXPL_13, EXPL_14, EXPL_15, EXPL_16, EXPL_17, EXPL_18,
    };

    // voice[] の添字
    public enum VOICE_NO
    {
        /// <summary>
        /// Each value is used directly as an index into voice[], so it must equal the slot the
        /// constructor fills with the matching cue.
        /// </summary>
        TITLE_RANKING = 1,
        TITLE_UNLOCK = 3,
        TITLE_EXIT = 4,
        TITLE_INSTRUCTION = 5,
        TITLE_MONOSHOT = 6,
        TITLE_ANCESTOR = 7,
        TITLE_STANDARD = 8,
        TITLE_MUSIC = 9,
        TITLE_AWARD = 11,
        TITLE_LOCAL = 12,
        TITLE_ONLINE = 13,
        HELP_HOWTO = 14,
        HELP_CREDIT = 15,
        EXCELLENT = 16,
        GAME_OVER = 17,
        /// <summary>
        /// PAUSE_ON is 18, the slot the constructor fills through voice[EXPL_MAX].
        /// </summary>
        PAUSE_ON = 18,
        PAUSE_OFF = 19,
    };

    // bgm[] の添字
    public enum BGM_NO { TITLE = 0, GAME, GAME2, GAME3, GAME4, GAME5 };

    public class EasySound
    {
        /// <summary>
        /// Slots of the cue array: 0 to 10 hold single effect cues, and BOSS_EXPL starts 19 groups
        /// of EXPLOSE_MAX cues, so MAX = 11 + 19 × 4 = 87 is the array length.
        /// </summary>
        private enum QUE_NO
        {
            CSR_MOVE = 0,
            DECIDE,
            CANCEL,
            FEED,
            AWARD,
            CRASH,
            SHOT,
            FREEZ,
            CORRUPT,
            BONUS,
            BOSS_HIT,
            BOSS_EXPL,
            MAX = 87
        };
        /// <summary>
        /// Highest explosion number: exp_cnt has EXPL_MAX + 1 = 19 entries, one for the boss
        /// explosion and one for each EXPL_n.
        /// </summary>
        public const int EXPL_MAX = 18;
        /// <summary>
        /// Number of separate cues per explosion sound, used in turn so the same explosion can
        /// overlap itself up to four times.
        /// </summary>
        private const int EXPLOSE_MAX = 4;

        private AudioEngine audioEngine;		// Guiで作ったファイルで音響処理を行なう
        private WaveBank    waveSE;				// 効果音ウェーブバンクデータ
        private SoundBank   sound;				// 効果音サウンドバンクデータ

        private WaveBank    waveBGM;		    // BGMウェーブバンクデータ
        private SoundBank   soundBGM;			// BGMサウンドバンクデータ

        private Cue[] bgm;			// BGM処理用
        private int   bgm_no;       // BGM No

        private Cue[] cue;      // SE処理用
        /// <summary>
        /// Per-explosion rotation counter holding which of the four copies was used last; index 0
        /// is the boss explosion.
        /// </summary>
        private int[] exp_cnt;

        private Cue[] voice;         // VOICE処理用

        /// <summary>
        /// Left at its defaults; only the emitter position changes, in the positioned playSE.
        /// </summary>
        private AudioListener listener = new AudioListener();
        /// <summary>
        /// Shared by every cue, so each positioned play overwrites the position left by the
        /// previous one.
        /// </summary>
        private AudioEmitter emitter   = new AudioEmitter();

        //------------------------------------------------------------
        //	コンストラクタ
        //------------------------------------------------------------
        public EasySound()
        {
            // The banks are bound to the engine, so it has to exist first; the paths are relative
            // to the working directory.
            audioEngine = new AudioEngine( @"Content\sound\Sound.xgs" );
            waveSE      = new WaveBank( audioEngine, @"Content\sound\WaveSE.xwb" );
            sound       = new SoundBank( audioEngine, @"Content\sound\SoundBank.xsb" );

            cue = new Cue[(int)QUE_NO.MAX];
            cue[(int)QUE_NO.CSR_MOVE]   = sound.GetCue( "se_csrmov" );
            cue[(int)QUE_NO.DECIDE]     = sound.GetCue( "se_decide" );
            cue[(int)QUE_NO.CANCEL]     = sound.GetCue( "se_cancel" );
            cue[(int)QUE_NO.FEED]       = sound.GetCue( "se_feed" );
            cue[(int)QUE_NO.AWARD]      = sound.GetCue( "se_award" );
            cue[(int)QUE_NO.CRASH]      = sound.GetCue( "se_crash" );
            cue[(int)QUE_NO.SHOT]       = sound.GetCue( "se_shot" );
            cue[(int)QUE_NO.FREEZ]      = sound.GetCue( "se_freez" );
            cue[(int)QUE_NO.CORRUPT]    = sound.GetCue( "se_corruption" );
            cue[(int)QUE_NO.BONUS]      = sound.GetCue( "se_bonus" );
            cue[(int)QUE_NO.BOSS_HIT]   = sound.GetCue( "se_boss_hit" );

            // offs walks the explosion slots in order: p selects the sound and l the copy, so
            // sound p copy l lands at BOSS_EXPL + p*4 + l, the same formula getCue uses.
            int offs;
            offs = (int)QUE_NO.BOSS_EXPL;
            exp_cnt = new int[EXPL_MAX+1];
            int p, l;
            for( p = 0; p <= EXPL_MAX; p++ )
            {
                // Counters start at zero, so the first play of an explosion uses copy 1, and copy
                // 0 comes fourth.
                exp_cnt[p] = 0;
                for( l = 0; l < EXPLOSE_MAX; l++ )
                {
                    switch( p )
                    {
                    case 0:		// ボス爆発
                        cue[offs] = sound.GetCue( "se_boss_expl" );
                        break;

                    case 1:
                        cue[offs] = sound.GetCue( "se_expl_1" );
                        break;

                    case 2:
                        cue[offs] = sound.GetCue( "se_expl_2" );
                        break;

                    case 3:
                        cue[offs] = sound.GetCue( "se_expl_3" );
                        break;

                    case 4:
                        cue[offs] = sound.GetCue( "se_expl_4" );
                        break;

                    case 5:
                        cue[offs] = sound.GetCue( "se_expl_5" );
                        break;

                    case 6:
                        cue[offs] = sound.GetCue( "se_expl_6" );
                        break;

                    case 7:
                        cue[offs] = sound.GetCue( "se_expl_7" );
                        break;

                    case 8:
                        cue[offs] = sound.GetCue( "se_expl_8" );
                        break;

                    case 9:
                        cue[offs] = sound.GetCue( "se_expl_9" );
                        break;

                    case 10:
                        cue[offs] = sound.GetCue( "se_expl_10" );
                        break;

                    case 11:
                        cue[offs] = sound.GetCue( "se_expl_11" );
                        break;

                    case 12:
                        cue[offs] = sound.GetCue( "se_expl_12" );
                        break;

                    case 13:
                        cue[offs] = sound.GetCue( "se_expl_13" );
                        break;

                    case 14:
                        cue[offs] = sound.GetCue( "se_expl_14" );
                        break;

                    case 15:
                        cue[offs] = sound.GetCue( "se_expl_15" );
                        break;

                    case 16:
                        cue[offs] = sound.GetCue( "se_expl_16" );
                        break;

                    case 17:
                        cue[offs] = sound.GetCue( "se_expl_17" );
                        break;

                    case 18:
                        cue[offs] = sound.GetCue( "se_expl_18" );
                        break;
                    }
                    offs++;
                }
            }

            // 全てのキューに、リスナーとエミッターの情報を適用する
            for( p = 0; p < (int)QUE_NO.MAX; p++ )
            {
                // Every slot below MAX has been assigned by this point: 11 single cues plus 76
                // explosion copies.
                cue[p].Apply3D( listener, emitter );
            }

            voice = new Cue[21];
            voice[ 0] = sound.GetCue( "voice_title_start" );
            voice[ 1] = sound.GetCue( "voice_title_ranking" );
            voice[ 2] = sound.GetCue( "voice_title_help" );
            voice[ 3] = sound.GetCue( "voice_title_unlock" );
            voice[ 4] = sound.GetCue( "voice_title_exit" );
            voice[ 5] = sound.GetCue( "voice_title_instruction" );
            voice[ 6] = sound.GetCue( "voice_title_monoshot" );
            voice[ 7] = sound.GetCue( "voice_title_ancestor" );
            voice[ 8] = sound.GetCue( "voice_title_standard" );
            voice[ 9] = sound.GetCue( "voice_title_music" );
            voice[10] = sound.GetCue( "voice_title_option" );
            voice[11] = sound.GetCue( "voice_title_award" );
            voice[12] = sound.GetCue( "voice_title_local" );
            voice[13] = sound.GetCue( "voice_title_online" );
            voice[14] = sound.GetCue( "voice_help_howto" );
            voice[15] = sound.GetCue( "voice_help_credit" );
            voice[16] = sound.GetCue( "voice_excellent" );
            voice[17] = sound.GetCue( "voice_gameover" );
            voice[EXPL_MAX] = sound.GetCue( "voice_pause" );
            voice[19] = sound.GetCue( "voice_resume" );
            voice[20] = sound.GetCue( "voice_continue" );
            

            // MonoGame DesktopGL では XACT のストリーミング再生が未実装のため、メモリに読み込む
            waveBGM  = new WaveBank( audioEngine, @"Content\sound\waveBGM.xwb" );
            soundBGM = new SoundBank( audioEngine, @"Content\sound\SoundBGM.xsb" );

            audioEngine.Update();

            // -1 means no track is current; the BGM methods test this before indexing bgm.
            bgm_no = -1;
        }

        /// <summary>
        /// Does nothing: all loading happens in the constructor, and the content manager is not
        /// used.
        /// </summary>
        public void load( ContentManager Content )
        {
        }

        //------------------------------------------------------------
        //	更新
        //------------------------------------------------------------
        public void update()
        {
            // The engine is pumped on each call, which XACT needs for cues to progress and finish.
            audioEngine.Update();

            //BGMのキューを取得
            if( this.bgm == null )
            {
                // Built on the first call only, from the bank loaded in the constructor; until
                // then bgm is null, so playBGM needs one update first. The slot order matches
                // BGM_NO.
                this.bgm = new Cue[6];
                this.bgm[0] = soundBGM.GetCue( "bgm_title" );
                this.bgm[1] = soundBGM.GetCue( "bgm_game" );
                this.bgm[2] = soundBGM.GetCue( "bgm_game2" );
                this.bgm[3] = soundBGM.GetCue( "bgm_game3" );
                this.bgm[4] = soundBGM.GetCue( "bgm_game4" );
                this.bgm[5] = soundBGM.GetCue( "bgm_game5" );
            }
        }

        //------------------------------------------------------------
        //	効果音インデックスからキュー番号を求める
        //	＜＜引数＞＞　sn	： 効果音インデックス
        //------------------------------------------------------------
        private int getCue( SE_NO sn )
        {
            int res;

            // Unknown values give -1, which both playSE overloads treat as nothing to play.
            switch( sn )
            {
            default:
                res = -1;
                break;

            case SE_NO.CSR_MOVE:
                res = (int)QUE_NO.CSR_MOVE;
                break;

            case SE_NO.DECIDE:
                res = (int)QUE_NO.DECIDE;
                break;

            case SE_NO.CANCEL:
                res = (int)QUE_NO.CANCEL;
                break;

            case SE_NO.FEED:
                res = (int)QUE_NO.FEED;
                break;

            case SE_NO.AWARD:
                res = (int)QUE_NO.AWARD;
                break;

            case SE_NO.CRASH:
                res = (int)QUE_NO.CRASH;
                break;

            case SE_NO.SHOT:
                res = (int)QUE_NO.SHOT;
                break;

            case SE_NO.FREEZ:
                res = (int)QUE_NO.FREEZ;
                break;

            case SE_NO.CORRUPT:
                res = (int)QUE_NO.CORRUPT;
                break;

            case SE_NO.BONUS:
                res = (int)QUE_NO.BONUS;
                break;

            // BOSS_BODY plays the boss hit cue.
            case SE_NO.BOSS_BODY:
                res = (int)QUE_NO.BOSS_HIT;
                break;

            case SE_NO.BOSS_EXPL:
            case SE_NO.EXPL_1:
            case SE_NO.EXPL_2:
            case SE_NO.EXPL_3:
            case SE_NO.EXPL_4:
            case SE_NO.EXPL_5:
            case SE_NO.EXPL_6:
            case SE_NO.EXPL_7:
            case SE_NO.EXPL_8:
            case SE_NO.EXPL_9:
            case SE_NO.EXPL_10:
            case SE_NO.EXPL_11:
            case SE_NO.EXPL_12:
            case SE_NO.EXPL_13:
            case SE_NO.EXPL_14:
            case SE_NO.EXPL_15:
            case SE_NO.EXPL_16:
            case SE_NO.EXPL_17:
            case SE_NO.EXPL_18:
                // 爆発音ははかぶらないようになっている
                res = (int)sn-(int)SE_NO.BOSS_EXPL;
                exp_cnt[res]++;		// 爆発音ごとに、今何チャンネル目を処理中かをカウントしておく
                // Wraps the counter after three, so copies cycle 1, 2, 3, 0.
                if( exp_cnt[res] >= EXPLOSE_MAX )
                {
                    exp_cnt[res] = 0;
                }
                // Example: EXPL_2 gives res 2; if its counter has just become 1, the slot is 11 +
                // 2*4 + 1 = 20.
                res = (int)QUE_NO.BOSS_EXPL + res * EXPLOSE_MAX + exp_cnt[res];
                break;
            }
            return res;
        }

        public void playSE( SE_NO sn )
        {
            int cue = getCue( sn );

            if( cue > -1 )
            {
                // A cue that has already been played is no longer prepared and cannot be started
                // again, so a new cue with the same name replaces it in its slot.
                if( !this.cue[cue].IsPrepared )
                {
                    this.cue[cue] = sound.GetCue( this.cue[cue].Name );
                }
                this.cue[cue].Play();
            }
        }

        //------------------------------------------------------------
        //	効果音の再生
        //	＜＜引数＞＞　sn	： 効果音インデックス
        //			x,y	： 効果音の発信位置
        //------------------------------------------------------------
        public void playSE( SE_NO sn, double x, double y )
        {
            float len = 0;
            int cue = getCue( sn );

            // An unknown effect returns before the shared emitter is touched.
            if( cue < 0 )
            {
                return;
            }

            //値はかなり手抜き
            if( x < 64 )
            {
                // Clamping x to 64..1216 keeps the angle below between about 0.16 and 2.98
                // radians.
                x = 64;
            }
            else if( x > (1280-64) )
            {
                x = 1280-64;
            }

            // 画面の左端から右端まで移動（PI分移動）
            x = x/1280*MathHelper.Pi;
            // The emitter lies on a unit half circle around the listener at the origin, with X =
            // -cos θ and Z = sin θ. Example: x = 640 gives θ = π/2, so X ≈ 0 and Z = 1; x = 64
            // gives X ≈ -0.99 and Z ≈ 0.16.
            len = (float)Math.Sin( x );

            x = -Math.Cos( x );
            // The y argument is discarded, so the height is always zero.
            y = 0.0f;

            emitter.Position = new Vector3( (float)x, (float)y, (float)len );//音源の位置

            if( !this.cue[cue].IsPrepared )
            {
                this.cue[cue] = sound.GetCue( this.cue[cue].Name );
            }
            // Apply3D runs after any refetch, so a new cue also gets the current emitter position.
            this.cue[cue].Apply3D( listener, emitter );
            this.cue[cue].Play();
        }

        //------------------------------------------------------------
        //	ボイスの再生
        //	＜＜引数＞＞　vn	： ボイスインデックス
        //------------------------------------------------------------
        public void playVOICE( VOICE_NO vn )
        {
            // The enum value is the array index, so it must lie in 0 to 20.
            int cue = (int)vn;

            if( !this.voice[cue].IsPrepared )
            {
                this.voice[cue] = sound.GetCue( this.voice[cue].Name );
            }
            this.voice[cue].Play();
        }

        //------------------------------------------------------------
        //	BGMの再生
        //	＜＜引数＞＞　sn	： BGMインデックス
        //------------------------------------------------------------
        public void playBGM( BGM_NO sn )
        {
            int bno = (int)sn;

            // With a track already current, the same track still playing is left alone, so calling
            // this every frame does not restart it; a different track is stopped as authored
            // before the new one starts.
            if( bgm_no > -1 )
            {
                if( bgm_no == bno )
                {
                    if( bgm[bgm_no].IsPlaying )
                    {
                        return;
                    }
                }
                else
                {
                    bgm[bgm_no].Stop( AudioStopOptions.AsAuthored );
                }
            }
            // A track that ended or was stopped is no longer prepared and is fetched again by
            // name.
            if( !bgm[bno].IsPrepared )
            {
                bgm[bno] = soundBGM.GetCue( bgm[bno].Name );
            }
            bgm[bno].Play();
            bgm_no = bno;
        }

        public void stopBGM()
        {
            if( bgm_no > -1 )
            {
                // Stops as authored, so any release set in the sound project applies; bgm_no is
                // reset, so a later playBGM has nothing to stop.
                bgm[bgm_no].Stop( AudioStopOptions.AsAuthored );
                bgm_no = -1;
            }
        }

        public void pauseBGM( bool sw )
        {
            if( bgm_no < 0 )
            {
                return;
            }

            // true pauses and false resumes the current track; with no current track both do
            // nothing.
            if( sw )
            {
                bgm[bgm_no].Pause();
            }
            else
            {
                bgm[bgm_no].Resume();
            }
        }

        public bool isBGM()
        {
            if( bgm_no < 0 )
            {
                return false;
            }
            return bgm[bgm_no].IsPlaying;
        }
    }
}
