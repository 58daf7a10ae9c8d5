// Stands in for the Zxenlib engine library, which the repository does not hold.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Zxenlib
{
    /// <summary>
    /// The keyboard and mouse, read once a frame: what is held now and what went down this frame.
    /// </summary>
    public static class Input
    {
        private static KeyboardState _keys;
        private static KeyboardState _lastKeys;
        private static MouseState _mouse;
        private static MouseState _lastMouse;
        private static (KeyboardState, MouseState)? _nextFrame;

        public static Point MousePosition => _mouse.Position;

        /// <summary>
        /// Hands the next frame this state in place of the devices'; a game stepped frame by
        /// frame in a test gets no window events.
        /// </summary>
        public static void SetNextFrame(KeyboardState keys, MouseState mouse)
        {
            _nextFrame = (keys, mouse);
        }

        internal static void Update()
        {
            _lastKeys = _keys;
            _lastMouse = _mouse;
            (_keys, _mouse) = _nextFrame ?? (Keyboard.GetState(), Mouse.GetState());
            _nextFrame = null;
        }

        public static bool GetKeyDown(Keys key)
        {
            return _keys.IsKeyDown(key) && _lastKeys.IsKeyUp(key);
        }

        /// <summary>
        /// Button 0 is the left, 1 the right and 2 the middle one.
        /// </summary>
        public static bool GetButtonDown(int button)
        {
            return IsPressed(_mouse, button) && !IsPressed(_lastMouse, button);
        }

        private static bool IsPressed(MouseState mouse, int button)
        {
            ButtonState state = button == 0 ? mouse.LeftButton : button == 1 ? mouse.RightButton : mouse.MiddleButton;
            return state == ButtonState.Pressed;
        }
    }
}
