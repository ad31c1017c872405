/*
 * Hosts the game loop in a 1280x720 window and picks Japanese or English from the current culture.
 * It builds the shared services and every screen object once, then runs one screen at a time. Each
 * Update refreshes input, sound, storage and both rankings, swaps in the requested screen when a
 * change is pending, and drives that screen. A screen that reports CHANGE names the next screen
 * and its parameter through ret_call and ret_param, and that screen is opened on the following
 * Update. Draw only delegates to the current screen.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System;

// ゲーム本体

namespace jalvator.game
{
    public enum SYSAPPTYPE { FULL = 0, TRIAL };
    public enum LANGUAGE { JP, USA };

    /// <summary>
    /// This is the main type for your game
    /// </summary>
    public class AppMain : Microsoft.Xna.Framework.Game
    {
        public const int screenSizeX = 1280;
        public const int screenSizeY = 720;

        /// <summary>
        /// Static so screens can read it. LoadContent starts it as TRIAL and Update switches it to
        /// FULL once the platform no longer reports trial mode; nothing here sets it back to TRIAL.
        /// </summary>
        public static SYSAPPTYPE appType;
        /// <summary>
        /// Set in Initialize, before LoadContent builds GameInfo, which copies this value in its
        /// constructor.
        /// </summary>
        public static LANGUAGE language;

        private GraphicsDeviceManager graphics;
        private easy.EasySpriteFade scrfade;
        private SpriteBatch spriteBatch;

        private SpTexture sptex;
        private easy.EasyFps fps;
        private easy.EasyPad pad;
        private easy.EasySound sound;
        private easy.EasyGuide guide;
        private easy.EasyStorage storage;

        private GameInfo gameinfo;
        private ScoreBoard scboard;
        private Award award;

        private RankMgrLocal rank_l;
        private RankMgrNet rank_n;

        private AppBoot boot;
        private AppGame game;
        private AppGameEV games;
        private AppInst inst;
        private AppBuy buy;
        private AppStart start;
        private AppTitle title;
        private AppHowTo howto;
        private AppCredit credit;
        private AppRankL localrank;
        private AppRankN netrank;
        private AppMusic music;
        private AppAward awlist;
        private AppExit exit;

        /// <summary>
        /// CHAGNE means app_now must be replaced by the screen named in app_call and opened with
        /// app_param; EXEC means app_now is running.
        /// </summary>
        private TASK task;
        private AppBase app_now;
        private APP_CALL app_call;
        private int app_param;

        public AppMain()
        {
            graphics = new GraphicsDeviceManager(this);
            graphics.PreferredBackBufferWidth = screenSizeX;
            graphics.PreferredBackBufferHeight = screenSizeY;
            graphics.IsFullScreen = false;
            IsMouseVisible = true;

            Components.Add(new GamerServicesComponent(this));

            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // Only the exact culture name "ja-JP" selects Japanese; any other name, such as a
            // neutral "ja", falls back to LANGUAGE.USA.
            if( System.Globalization.CultureInfo.CurrentCulture.Name == "ja-JP"){
                language = LANGUAGE.JP;
            }else{
                language = LANGUAGE.USA;
            };

            MediaPlayer.IsRepeating = true;
            // Created before base.Initialize because that call runs LoadContent, which already
            // calls sound.load.
            sound = new easy.EasySound();
            base.Initialize();
        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            // Create a new SpriteBatch, which can be used to draw textures.
            spriteBatch = new SpriteBatch(GraphicsDevice);

            sptex = new SpTexture( Content, (int)SPRITE_NO.MAX );

            sound.load( Content );

            pad = new easy.EasyPad();
            guide = new easy.EasyGuide();
            storage = new easy.EasyStorage();

            appType = SYSAPPTYPE.TRIAL;

            fps = new easy.EasyFps();

            // GameInfo is created first and then given the award and ranking objects through its
            // fields. Those fields must be set before anything calls GameInfo.init, rankLoad or
            // the award helpers.
            gameinfo = new GameInfo( guide, storage );

            award = new Award( Content, spriteBatch, storage, sound );
            gameinfo.award = award;

            rank_l = new RankMgrLocal( storage );
            gameinfo.locrank = rank_l;

            rank_n = new RankMgrNet( storage );
            rank_n.guide = guide;
            gameinfo.netrank = rank_n;

            // ScoreBoard takes gameinfo, so it is built only after gameinfo has been wired up.
            scboard = new ScoreBoard( GraphicsDevice, spriteBatch, sptex, gameinfo );

            scrfade = new easy.EasySpriteFade( GraphicsDevice, spriteBatch, screenSizeX, screenSizeY );
            // Every screen receives this same bundle, so they all share one sprite batch, pad,
            // sound, storage, GameInfo, ScoreBoard, Award and fade object.
            AppBaseParam app_prm = new AppBaseParam(
                Content, GraphicsDevice,
                spriteBatch, sptex,
                pad, sound, guide, storage,
                gameinfo, scboard, award, scrfade, fps
            );

            boot = new AppBoot( app_prm );
            start = new AppStart( app_prm );
            title = new AppTitle( app_prm );
            howto = new AppHowTo( app_prm );
            credit = new AppCredit( app_prm );
            game = new AppGame( app_prm );
            games = new AppGameEV( app_prm );
            inst = new AppInst( app_prm );
            buy = new AppBuy( app_prm );
            localrank = new AppRankL( app_prm );
            netrank = new AppRankN( app_prm );
            // The network ranking screen also gets direct access to the network ranking manager,
            // which is not part of the shared bundle.
            netrank.rank = rank_n;
            music = new AppMusic( app_prm );
            awlist = new AppAward( app_prm );
            exit = new AppExit( app_prm );

            // Starting in CHAGNE with BOOT makes the first Update open the boot screen with
            // parameter 0. Draw relies on this, since app_now is null until then.
            task = TASK.CHAGNE;
            app_call = APP_CALL.BOOT;
            app_param = 0;
        }

        /// <summary>
        /// UnloadContent will be called once per game and is the place to unload
        /// game-specific content.
        /// </summary>
        protected override void UnloadContent()
        {
        }

        /// <summary>
        /// Allows the game to run logic such as updating the world,
        /// checking for collisions, gathering input, and playing audio.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Update(GameTime gameTime)
        {
            // These refreshes run before the screen logic, so a screen sees this frame's pad state
            // and the latest storage and ranking progress.
            pad.update();
            sound.update();
            storage.update();
            rank_l.update();
            rank_n.update();

            // Checked on every frame, so a change in trial status during play takes effect on the
            // next Update.
            if( !Guide.IsTrialMode ){
                appType = SYSAPPTYPE.FULL;
            };

            switch( task ){
            case TASK.CHAGNE:
                switch( app_call ){
                    case APP_CALL.BOOT:     app_now = boot;         break;
                    case APP_CALL.START:    app_now = start;        break;
                    case APP_CALL.TITLE:    app_now = title;        break;
                    case APP_CALL.HOWTO:    app_now = howto;        break;
                    case APP_CALL.CREDIT:   app_now = credit;       break;
                    case APP_CALL.GAME:     app_now = game;         break;
                    case APP_CALL.GAMES:    app_now = games;        break;
                    case APP_CALL.INST:     app_now = inst;         break;
                    case APP_CALL.BUY:      app_now = buy;          break;
                    case APP_CALL.MUSIC:    app_now = music;        break;
                    case APP_CALL.RANKL:    app_now = localrank;    break;
                    case APP_CALL.RANKN:    app_now = netrank;      break;
                    case APP_CALL.AWARD:    app_now = awlist;       break;
                    case APP_CALL.EXIT:     app_now = exit;         break;
                };
                // The new screen is opened here and then updated in the same frame by the switch
                // below.
                app_now.appOpen( app_param );
                task = TASK.EXEC;
                break;
            }

            // The window's focus state is passed along to the screen with the frame time.
            switch( app_now.appUpdate( gameTime, IsActive ) ){
            case APP_RESULT.CHANGE:
                app_call = app_now.ret_call;
                app_param = app_now.ret_param;
                task = TASK.CHAGNE;
                // Passing true forces a full garbage collection, which happens at every screen
                // change.
                GC.GetTotalMemory(true);
                break;
            case APP_RESULT.EXIT:
                this.Exit();
                break;
            }
    
            base.Update(gameTime);
        }

        /// <summary>
        /// This is called when the game should draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        protected override void Draw(GameTime gameTime)
        {
            GraphicsDevice.Clear(Color.CornflowerBlue);

            fps.update( gameTime );

            app_now.appDraw();

            base.Draw(gameTime);
        }

        private enum TASK{
            CHAGNE, EXEC, 
        }
    }
}
