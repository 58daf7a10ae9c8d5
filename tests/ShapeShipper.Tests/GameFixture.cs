using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ShapeShipper;
using ShapeShipper.World;
using Xunit;
using Zxenlib;

namespace ShapeShipper.Tests
{
    /// <summary>
    /// The one Game1 of the test process (only the first gets audio), stepped a frame at a time,
    /// with the helpers the tests share.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public Game1 Game { get; } = new Game1();

        public GameManager Manager => GameManager.Instance;

        public GameFixture()
        {
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }

        /// <summary>
        /// One frame with the mouse at a screen point, its left button and these keys down, then
        /// one with nothing down, so the next press is new again.
        /// </summary>
        public void Press(Point mouse, bool click, params Keys[] keys)
        {
            Input.SetNextFrame(new KeyboardState(keys), new MouseState(mouse.X, mouse.Y, 0,
                click ? ButtonState.Pressed : ButtonState.Released, ButtonState.Released, ButtonState.Released,
                ButtonState.Released, ButtonState.Released));
            Game.RunOneFrame();
            Input.SetNextFrame(new KeyboardState(), new MouseState(mouse.X, mouse.Y, 0, ButtonState.Released,
                ButtonState.Released, ButtonState.Released, ButtonState.Released, ButtonState.Released));
            Game.RunOneFrame();
        }

        public void Click(Point mouse) => Press(mouse, true);

        public void Key(Keys key, Point mouse = default) => Press(mouse, false, key);

        public Point ScreenPoint(Cell cell)
        {
            return Vector2.Transform(cell.WorldPosition, Camera2D.Main.GetTransformation(Game.GraphicsDevice)).ToPoint();
        }

        /// <summary>
        /// Steps frames in real time until done holds; false if it did not within the seconds.
        /// </summary>
        public bool RunUntil(Func<bool> done, double seconds = 8)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
                Game.RunOneFrame();
            return done();
        }

        /// <summary>
        /// The cell at an offset from another, or null outside the grid.
        /// </summary>
        public static Cell At(Cell origin, int dx, int dy)
        {
            return TileWorld.Instance.GetTile(origin.Xlocation + dx, origin.Ylocation + dy);
        }

        /// <summary>
        /// Makes new levels until one has a cell that fits origin with the cells at these offsets
        /// from it free, and returns that cell.
        /// </summary>
        public Cell FindFree(Func<Cell, bool> origin, params (int dx, int dy)[] offsets)
        {
            while (true)
            {
                Manager.ResetWorld();
                Cell found = TileWorld.Instance.Cells.Cast<Cell>().FirstOrDefault(cell => origin(cell)
                    && offsets.All(o => At(cell, o.dx, o.dy)?.CanBePlaced == true));
                if (found != null)
                    return found;
            }
        }

        /// <summary>
        /// Places a piece made by the game's own factory, turned clockwise the given times.
        /// </summary>
        public static T Place<T>(GameObject obj, Cell cell, int turns = 0) where T : WorldObject
        {
            T piece = obj.GetComponentOfType<T>();
            for (int i = 0; i < turns; i++)
                piece.Rotate();
            piece.Place(cell);
            return piece;
        }

        /// <summary>
        /// An item of the shape resting on a belt, made as the starter makes its cubes.
        /// </summary>
        public static ItemComponent PutItem(string shape, Conveyor belt)
        {
            GameObject obj = GameObject.Create();
            ItemComponent item = new ItemComponent(obj, shape);
            obj.AddComponent(item);
            obj.AddComponent(new SpriteComponent(obj, shape, "atlas"));
            obj.Transform.Position = belt.Transform.Position;
            item.SetMove(belt.Transform.Position);
            belt.ItemOnBelt = item;
            return item;
        }

        /// <summary>
        /// A private field of the HUD, to read what it shows.
        /// </summary>
        public static T Hud<T>(string field)
        {
            return (T)typeof(Hud).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(ShapeShipper.Hud.Instance);
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture> { }
}
