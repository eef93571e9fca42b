/*
 * Runs the game loop and switches between screens. The constructor sets up a 1024x768 fullscreen
 * back buffer and the camera. Initialize builds the sprite batch, asset preloader and input
 * manager and assigns key maps, and its base call leads XNA on to LoadContent, which loads assets,
 * starts the XAct engine, creates the HUD and opens the first splash screen. Each Update reads the
 * keyboard, refreshes input, updates the current screen and hands the GameState it returns to
 * ChangeState, which disposes the old screen and builds the next; Draw clears the frame and lets
 * the screen render. Each screen is built with a reference to this game, whose internal members
 * expose the shared camera, preloader, sprite batch, players, level and HUD.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Astropong.Preload;
using Astropong.Input;
using Astropong.Screens;
using Astropong.GameObjects;
using Astropong.SoundSystem;

namespace Astropong
{
    public class AstropongGame : Game
    {
        public const int MAXSIMULTANEOUSROCKETS = 5;

        public int MAXAMMO = 100;

        #region Game Window Attributes
        private string title = "Astropong (c) by Nightfall Games 2008";
        private int width = 1024;
        private int height = 768;
        private bool isFullscreen = true;
        #endregion

        #region Game Attributes
        private GraphicsDeviceManager graphics;
        private SpriteBatch spriteBatch;
        private Camera camera = new Camera(CameraModelerProfile._3DSMAX);
        private KeyboardState keyState;
        public Random Random = new Random();
        #endregion

        private PlayerInputManager inputManager;

        private GraphicsPreloader graphicsPreloader;

        #region Game States
        /// <summary>
        /// The last state ChangeState switched to; each requested state is compared against it, so
        /// repeating a request does nothing.
        /// </summary>
        private GameState currentState;
        /// <summary>
        /// The single active screen; Update and Draw call it every frame, so ChangeState in
        /// LoadContent must set it before the first Update.
        /// </summary>
        private ScreenBase screen;
        #endregion

        //Persistent Ingame Objects
        #region Game Objects
        internal GamePlayer Player1 = new GamePlayer();
        internal GamePlayer Player2 = new GamePlayer();
        internal Level Level;
        internal HUD HUD;
        #endregion
        #region XActEngine
        /// <summary>
        /// Obtained once when the game is constructed; LoadContent calls its Initialize, and Update
        /// calls its Update every frame.
        /// </summary>
        internal XActEngine XActEngine = XActEngine.GetInstance();
        #endregion

        #region Public Parts
        internal GraphicsDeviceManager Graphics { get { return graphics; } }
        internal GraphicsPreloader GraphicsPreloader { get { return graphicsPreloader; } }
        internal Camera Camera { get { return camera; } }
        internal SpriteBatch SpriteBatch { get { return spriteBatch; } }
        internal KeyboardState KeyState { get { return keyState; } set { keyState = value; } }
        internal PlayerInputManager InputManager { get { return inputManager; } set { inputManager = value; } } 
        #endregion

        public AstropongGame()
        {
            graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            graphics.GraphicsProfile = GraphicsProfile.Reach;

            // Update and Draw run as often as possible instead of at a fixed rate, with vsync off
            // too, so the elapsed time in gameTime varies from frame to frame.
            IsFixedTimeStep = false;
            graphics.SynchronizeWithVerticalRetrace = false;


            Window.Title = title;
            graphics.IsFullScreen = isFullscreen;
            graphics.PreferredBackBufferWidth = width;
            graphics.PreferredBackBufferHeight = height;

            graphics.PreferredBackBufferFormat = SurfaceFormat.Bgr32;
            graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;

            // The float cast avoids integer division: 1024 / 768 gives 1.333 here rather than 1.
            camera.AspectRatio = (float)graphics.PreferredBackBufferWidth / graphics.PreferredBackBufferHeight;
            // The camera sits 110 units along negative Y and looks toward positive Y, tilted
            // slightly toward negative Z.
            camera.Position = new Vector3(0, -110, 1);
            camera.Target = new Vector3(0, 100, -1);
        }

        protected override void Initialize()
        {
            // XNA has already created the GraphicsDevice when it calls Initialize, so the sprite
            // batch can be built here.
            spriteBatch = new SpriteBatch(graphics.GraphicsDevice);
            graphicsPreloader = new GraphicsPreloader(this);
            inputManager = new PlayerInputManager(this);
            SetPlayerKeyMappings();
            // base.Initialize calls LoadContent, which needs the graphicsPreloader created above.
            base.Initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            // The keyboard is read once per frame, before input and screen updates run, and is
            // exposed through KeyState.
            keyState = Keyboard.GetState();
            inputManager.Update();
            // The returned state goes straight to ChangeState; returning the current state keeps
            // the same screen.
            ChangeState(screen.Update(gameTime));
            XActEngine.Update();
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            graphics.GraphicsDevice.Clear(Color.CornflowerBlue);
            screen.Render(gameTime);
            base.Draw(gameTime);
        }

        protected override void LoadContent()
        {
            // Assets must be loaded before the first screen is built, because the splash screen
            // takes its texture from the preloader.
            graphicsPreloader.LoadAll();
            XActEngine.Initialize();
            HUD = new HUD(this);
            ChangeState(GameState.Splash_JF);
        }

        protected override void UnloadContent()
        {
            graphicsPreloader.UnloadAll();
        }

        /// <summary>
        /// Gives players one and two both keyboard and gamepad input, each with a separate key set,
        /// and turns off input for players three and four. ClearAll runs first, and only eight of
        /// the fourteen keys are assigned, so X, Y, the shoulders and the stick buttons stay
        /// Keys.None.
        /// </summary>
        private void SetPlayerKeyMappings()
        {
            // PlayerInputKeys is a class, so these locals refer to the objects InputKeyMap
            // returns, and the assignments below change those objects.
            PlayerInputKeys playerOneKeys = inputManager.PlayerOne.InputKeyMap;
            PlayerInputKeys playerTwoKeys = inputManager.PlayerTwo.InputKeyMap;
            PlayerInputKeys playerThreeKeys = inputManager.PlayerThree.InputKeyMap;
            PlayerInputKeys playerFourKeys = inputManager.PlayerFour.InputKeyMap;
            playerOneKeys.ClearAll();
            playerTwoKeys.ClearAll();
            playerThreeKeys.ClearAll();
            playerFourKeys.ClearAll();

            inputManager.PlayerOne.EnableGamePad = true;
            inputManager.PlayerOne.EnableKeyboard = true;
            inputManager.PlayerTwo.EnableGamePad = true;
            inputManager.PlayerTwo.EnableKeyboard = true;
            inputManager.PlayerThree.EnableGamePad = false;
            inputManager.PlayerThree.EnableKeyboard = false;
            inputManager.PlayerFour.EnableGamePad = false;
            inputManager.PlayerFour.EnableKeyboard = false;

            playerOneKeys.Start = Keys.Enter;
            playerOneKeys.Back = Keys.Escape;
            playerOneKeys.Up = Keys.Up;
            playerOneKeys.Down = Keys.Down;
            playerOneKeys.Left = Keys.Left;
            playerOneKeys.Right = Keys.Right;
            playerOneKeys.A = Keys.RightControl;
            playerOneKeys.B = Keys.RightShift;

            playerTwoKeys.Start = Keys.E;
            playerTwoKeys.Back = Keys.Q;
            playerTwoKeys.Up = Keys.W;
            playerTwoKeys.Down = Keys.S;
            playerTwoKeys.Left = Keys.A;
            playerTwoKeys.Right = Keys.D;
            playerTwoKeys.A = Keys.LeftControl;
            playerTwoKeys.B = Keys.LeftShift;
        }

        /// <summary>
        /// Writes the same key sets as SetPlayerKeyMappings. PlayerIndex.One gets the arrows,
        /// Enter, Escape and right Ctrl/Shift; any other index, Three and Four included, gets
        /// W/A/S/D, E, Q and left Ctrl/Shift. Keys it does not set keep their previous values.
        /// </summary>
        private void DefaultKeyMap(ref PlayerInputKeys keymap, PlayerIndex player)
        {
            if (player == PlayerIndex.One)
            {
                keymap.Start = Keys.Enter;
                keymap.Back = Keys.Escape;
                keymap.Up = Keys.Up;
                keymap.Down = Keys.Down;
                keymap.Left = Keys.Left;
                keymap.Right = Keys.Right;
                keymap.A = Keys.RightControl;
                keymap.B = Keys.RightShift;
                return;
            }
            keymap.Start = Keys.E;
            keymap.Back = Keys.Q;
            keymap.Up = Keys.W;
            keymap.Down = Keys.S;
            keymap.Left = Keys.A;
            keymap.Right = Keys.D;
            keymap.A = Keys.LeftControl;
            keymap.B = Keys.LeftShift;
        }

        /// <summary>
        /// Replaces the active screen with one for gameState. Each branch passes the new screen its
        /// own state and a second state, and some branches stop or start the menu and game music.
        /// </summary>
        private void ChangeState(GameState gameState)
        {
            // Returns here while Update keeps passing back the current state, so the screen is not
            // rebuilt every frame.
            if (gameState == currentState) return;

            if (screen != null)
            {
                screen.Dispose();
                screen = null;
            }

            if (gameState == GameState.Splash_JF)
            {
                XActEngine.PlayMusicIfNotPlaying(Musics.MENU);
                // Built with a five-second TimeSpan and Splash_Function as its second state;
                // Splash_Function in turn names MainMenu, and MainMenu names Splash_JF.
                screen = new SplashScreen(this, new TimeSpan(0, 0, 0, 5, 0), GameState.Splash_JF, GameState.Splash_Function, graphicsPreloader.Texture_Splash_JF);
                currentState = GameState.Splash_JF;
                return;
            }
            if (gameState == GameState.Splash_Function)
            {
                screen = new SplashScreen(this, new TimeSpan(0, 0, 0, 5, 0), GameState.Splash_Function, GameState.MainMenu, graphicsPreloader.Texture_Splash_Function);
                currentState = GameState.Splash_Function;
                return;
            }
            if (gameState == GameState.MainMenu)
            {
                // Stopping the game track covers the way back from Play, whose screen names
                // MainMenu as its second state.
                XActEngine.StopMusicIfPlaying(Musics.GAME);
                XActEngine.PlayMusicIfNotPlaying(Musics.MENU);
                screen = new MainMenu(this, new TimeSpan(0, 0, 0, 0, 0), GameState.MainMenu, GameState.Splash_JF, graphicsPreloader.Texture_MainMenu);
                currentState = GameState.MainMenu;
                return;
            }
            if (gameState == GameState.Selection)
            {
                screen = new SelectionScreen(this, new TimeSpan(0, 0, 0, 0, 0), GameState.Selection, GameState.Play);
                currentState = GameState.Selection;
                return;
            }
            if (gameState == GameState.Play)
            {
                XActEngine.StopMusicIfPlaying(Musics.MENU);
                XActEngine.PlayMusicIfNotPlaying(Musics.GAME);
                screen = new PlayScreen(this, new TimeSpan(0, 0, 0, 0, 0), GameState.Play, GameState.MainMenu);
                currentState = GameState.Play;
                return;
            }
            if (gameState == GameState.GameOver)
            {
                // GameOver names Selection as its second state, not MainMenu.
                screen = new GameOverScreen(this, new TimeSpan(0, 0, 0, 0, 0), GameState.GameOver, GameState.Selection);
                currentState = GameState.GameOver;
            }
        }
    }
}
