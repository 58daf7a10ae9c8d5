// Stands in for the Zxenlib engine library, which the repository does not hold.
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zxenlib.Audio;
using Zxenlib.GameScreen;
using Zxenlib.Graphics;

namespace Zxenlib
{
    /// <summary>
    /// The MonoGame game that owns the graphics, the camera, the atlas, the sounds and the screens.
    /// Each frame it reads input, updates every live enabled component, then updates and draws
    /// the top screen.
    /// </summary>
    public class ZxGame : Game
    {
        public static Random Random = new Random();

        public GraphicsDeviceManager Graphics { get; }
        public SpriteBatch SpriteBatch { get; private set; }
        public Camera2D ActiveCamera { get; private set; }
        public SpriteManager SpriteManager { get; private set; }
        public AudioContentManager AudioContentManager { get; private set; }
        public ScreenManager ScreenManager { get; } = new ScreenManager();

        /// <summary>
        /// The folder the game runs from, without a trailing separator.
        /// </summary>
        public string GameDirectory => AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar);

        public ZxGame()
        {
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
        }

        protected override void Initialize()
        {
            // Made before base.Initialize, which runs LoadContent, where the game loads and pushes.
            SpriteBatch = new SpriteBatch(GraphicsDevice);
            ActiveCamera = Camera2D.Main = new Camera2D(GraphicsDevice);
            SpriteManager = new SpriteManager(GraphicsDevice);
            AudioContentManager = new AudioContentManager(Path.Combine(GameDirectory, Content.RootDirectory));
            base.Initialize();
        }

        protected override void Update(GameTime gameTime)
        {
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;
            Input.Update();
            GameObject.UpdateAll(deltaTime);
            ScreenManager.Update(gameTime);
            // Last, so drawables see this frame's positions and any world rebuilt this frame.
            SpriteManager.Update(deltaTime);
            base.Update(gameTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            ScreenManager.Draw(gameTime);
            base.Draw(gameTime);
        }
    }
}
