/*
 * Sets up the game window and loads shared content, then starts the world screen. It uses a
 * 480x500 window with vsync and fixed timestep off, so frames are not capped. It loads two UI
 * fonts, the sprite atlas and three sound effects before pushing the world screen. The static
 * Instance, set in the constructor, lets other code reach the running game, for example to exit.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShapeShipper.GameScreens;
using Zxenlib;
using Zxenlib.GameScreen;

namespace ShapeShipper
{
    public class Game1 : ZxGame
    {
        private static Game1 _instance;
        public static Game1 Instance 
        { get { return _instance; } private set { _instance = value; } }

        public static SpriteFont UiFont10;
        public static SpriteFont UiFont14;

        /// <summary>
        /// Side length of a tile in pixels. GameManager uses it to centre the camera: 10 tiles * 32
        /// / 2 = 160.
        /// </summary>
        public static int WorldTileResolution = 32;

        private WorldScreen _worldScreen;

        public Game1()
        {
            Instance = this;
        }

        protected override void Initialize()
        {
            IsMouseVisible = true;
            Graphics.PreferredBackBufferWidth = 480;
            Graphics.PreferredBackBufferHeight = 500;
            // With vsync off and IsFixedTimeStep false, frames run as fast as possible and the
            // elapsed time differs from frame to frame.
            Graphics.SynchronizeWithVerticalRetrace = false;
            IsFixedTimeStep = false;

            // The preferred sizes and vsync setting take effect only when ApplyChanges runs, so it
            // comes after they are set.
            Graphics.ApplyChanges();
            base.Initialize();
        }

        protected override void LoadContent()
        {
            UiFont10 = Content.Load<SpriteFont>("Fonts\\UiFont_10");
            UiFont14 = Content.Load<SpriteFont>("Fonts\\UiFont_14");
            // The atlas is registered under the name "atlas" before the world screen is created,
            // so sprites, buttons and images built later can look up their frames by that name.
            SpriteManager.AddAtlas("atlas", "atlas", GameDirectory + "\\" + Content.RootDirectory + "\\atlasdata.xml");
            AudioContentManager.ImportEffect("spawn", "spawn");
            AudioContentManager.ImportEffect("despawn", "despawn");
            AudioContentManager.ImportEffect("transmute", "transmute");

            _worldScreen = new WorldScreen(this);
            ScreenManager.Push(_worldScreen);

            base.LoadContent();
        }

        protected override void UnloadContent()
        {

        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Clears to black each frame before the base class draws the screens.
            GraphicsDevice.Clear(Color.Black);
            base.Draw(gameTime);
        }
    }
}
