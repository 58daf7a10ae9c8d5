// Stands in for the Zxenlib engine library, which the repository does not hold.
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Zxenlib.GameScreen
{
    /// <summary>
    /// A screen of the game: it loads its content when pushed, then is updated and drawn.
    /// </summary>
    public class GameScreen : DrawableGameComponent
    {
        public GameScreen(Game game) : base(game) { }
    }

    /// <summary>
    /// A stack of screens; the top one is updated and drawn each frame.
    /// </summary>
    public class ScreenManager
    {
        private readonly Stack<GameScreen> _screens = new Stack<GameScreen>();

        public void Push(GameScreen screen)
        {
            _screens.Push(screen);
            // Initialize runs the screen's LoadContent.
            screen.Initialize();
        }

        internal void Update(GameTime gameTime)
        {
            if (_screens.Count > 0)
                _screens.Peek().Update(gameTime);
        }

        internal void Draw(GameTime gameTime)
        {
            if (_screens.Count > 0)
                _screens.Peek().Draw(gameTime);
        }
    }
}
