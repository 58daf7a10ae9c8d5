// Stands in for the Zxenlib engine library, which the repository does not hold.
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zxenlib
{
    /// <summary>
    /// The world view: its Transform's position is the world point shown at the viewport's centre.
    /// </summary>
    public class Camera2D
    {
        public static Camera2D Main;

        private readonly GraphicsDevice _device;

        public Transform Transform { get; } = new Transform();
        public Rectangle ViewportRect => _device.Viewport.Bounds;

        public Camera2D(GraphicsDevice device)
        {
            _device = device;
        }

        /// <summary>
        /// World to screen.
        /// </summary>
        public Matrix GetTransformation(GraphicsDevice device)
        {
            return Matrix.CreateTranslation(device.Viewport.Width / 2f - Transform.Position.X,
                device.Viewport.Height / 2f - Transform.Position.Y, 0f);
        }

        public Vector2 ScreenToWorldPoint(Vector2 screenPoint)
        {
            return Vector2.Transform(screenPoint, Matrix.Invert(GetTransformation(_device)));
        }
    }
}
