/*
 * Runs the gameplay screen. LoadContent creates and loads a GameManager, and Update turns elapsed
 * game time into seconds and passes it on. Draw renders in passes: first the sprites registered
 * with SpriteManager in one batch using the active camera's transform, then every particle system,
 * then the GameManager, all given the same SpriteBatch after that first batch has ended.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Zxenlib;
using Zxenlib.Graphics;
using Zxenlib.GameScreen;
using ShapeShipper;
using ShapeShipper.World;
using Zxenlib.ParticleSystem;

namespace ShapeShipper.GameScreens
{
    public class WorldScreen : GameScreen
    {
        /// <summary>
        /// Read through Game1 on every access, so this screen shares the game's one batch rather
        /// than owning its own.
        /// </summary>
        SpriteBatch _sb => Game1.Instance.SpriteBatch;

        GameManager _gameManager;

        public WorldScreen(Game game) : base(game)
        {

        }

        protected override void LoadContent()
        {
            _gameManager = new GameManager();
            _gameManager.LoadContent();

            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            // At 60 frames per second this is about 0.0167 seconds.
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalSeconds;

            _gameManager.Update(deltaTime);

            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            // BackToFront draws higher layer values first, so floor tiles at layer 1 sit behind
            // pieces at 0.1 and items at 0.09. PointClamp keeps pixel art unfiltered.
            _sb.Begin(SpriteSortMode.BackToFront, BlendState.AlphaBlend, SamplerState.PointClamp, DepthStencilState.Default, null, null, Game1.Instance.ActiveCamera.GetTransformation(GraphicsDevice));
            SpriteManager.Instance.Draw(_sb);
            _sb.End();

            foreach (var ps in ParticleSystem.AllParticleSystems)
            {
                ps.Draw(_sb);
            }
            _gameManager.Draw(_sb);

            base.Draw(gameTime);
        }
    }
}
