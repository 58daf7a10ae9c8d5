/*
 * Each test drives one running game, shared through the fixture of the xUnit "game" collection, so
 * the tests in that collection do not run in parallel, and each one starts from whatever world,
 * HUD and held piece the earlier tests left behind. A test sends keys and clicks through the
 * fixture, then checks the player's held piece, the cells of the tile world and the HUD controls.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ShapeShipper.World;
using Xunit;
using Zxenlib;
using Zxenlib.UI;

namespace ShapeShipper.Tests
{
    /// <summary>
    /// The player's input as PlayerInput and the HUD's buttons take it: pick, place, rotate, reset
    /// and exit.
    /// </summary>
    [Collection("game")]
    public class BuildingTests
    {
        private readonly GameFixture _game;

        private Player Player => _game.Manager.Player;

        /// <summary>
        /// Cells is cast item by item so that all tiles can be searched in one sequence; First
        /// throws when no cell fits, which fails the test.
        /// </summary>
        private static Cell FirstCell(Func<Cell, bool> fits) => TileWorld.Instance.Cells.Cast<Cell>().First(fits);

        public BuildingTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void KeysAndHotbarPickAPieceThatFollowsTheMouse()
        {
            _game.Key(Keys.D1);
            Conveyor belt = Assert.IsType<Conveyor>(Player.ObjectToPlace);

            Point sphereButton = GameFixture.Hud<Button>("_sphereTransmuter").Bounds.Center;
            _game.Click(sphereButton);

            TransumterComponent transmuter = Assert.IsType<TransumterComponent>(Player.ObjectToPlace);
            Assert.Equal("sphereitem", transmuter.ItemProduced);
            Assert.True(belt.Parent.IsDestroyed);
            // The new piece sits at the world point under the clicked screen point, which shows
            // the held piece follows the mouse.
            Assert.Equal(Camera2D.Main.ScreenToWorldPoint(sphereButton.ToVector2()), transmuter.Transform.Position);
        }

        [Fact]
        public void APieceIsPlacedOnlyOnAFreeTileOfTheGrid()
        {
            Cell wall = FirstCell(c => c.OccupyingObject is WallComponent);
            Cell free = FirstCell(c => c.Ylocation == 0 && c.CanBePlaced);
            _game.Key(Keys.D1);
            WorldObject belt = Player.ObjectToPlace;

            // Neither a wall's tile nor a point 20 pixels above the free tile may take the piece;
            // the same belt must still be held and unplaced afterwards.
            _game.Click(_game.ScreenPoint(wall));
            _game.Click(_game.ScreenPoint(free) - new Point(0, 20));
            Assert.Same(belt, Player.ObjectToPlace);
            Assert.False(belt.WasPlaced());

            _game.Click(_game.ScreenPoint(free));
            Assert.Null(Player.ObjectToPlace);
            Assert.Same(belt, free.OccupyingObject);
            Assert.False(free.CanBePlaced);
            Assert.Equal(free.WorldPosition, belt.Transform.Position);

            // Clearing the piece frees its tile for another.
            belt.Clear();
            Assert.True(free.CanBePlaced);
            Assert.Null(free.OccupyingObject);
        }

        [Fact]
        public void RTurnsTheHeldPieceElseThePieceUnderTheMouseButNotAWall()
        {
            _game.Key(Keys.D2);
            WorldObject transmuter = Player.ObjectToPlace;
            _game.Key(Keys.R);
            // One R from the starting rotation gives Down with the Transform at 90 degrees, so
            // each press is a quarter turn clockwise.
            Assert.Equal(ObjectRotation.Down, transmuter.Rotation);
            Assert.Equal(90f, transmuter.Transform.Rotation);

            Cell free = FirstCell(c => c.CanBePlaced);
            _game.Click(_game.ScreenPoint(free));
            // Nothing is held now, so R turns the piece under the given point, from Down on to
            // Left.
            _game.Key(Keys.R, _game.ScreenPoint(free));
            Assert.Equal(ObjectRotation.Left, transmuter.Rotation);

            WorldObject wall = FirstCell(c => c.OccupyingObject is WallComponent).OccupyingObject;
            _game.Key(Keys.R, _game.ScreenPoint(wall.OccupiedCell));
            // The wall keeps Up and 0 degrees after an R over it.
            Assert.Equal(ObjectRotation.Up, wall.Rotation);
            Assert.Equal(0f, wall.Transform.Rotation);
        }

        [Fact]
        public void TMakesANewLevel()
        {
            StarterComponent starter = _game.Manager.Starter;
            WorldObject wall = FirstCell(c => c.OccupyingObject is WallComponent).OccupyingObject;
            _game.Key(Keys.D1);
            WorldObject belt = Player.ObjectToPlace;
            _game.Click(_game.ScreenPoint(FirstCell(c => c.CanBePlaced)));
            // A nonzero count shows that the new level resets it to 0.
            _game.Manager.Ender.ItemsReceived = 2;

            _game.Key(Keys.T);

            Assert.True(starter.Parent.IsDestroyed);
            Assert.True(wall.Parent.IsDestroyed);
            Assert.True(belt.Parent.IsDestroyed);
            Assert.NotSame(starter, _game.Manager.Starter);
            Assert.Equal(0, _game.Manager.Ender.ItemsReceived);
            Assert.Equal("0 / " + _game.Manager.Ender.RequiredCount, GameFixture.Hud<Label>("_requiredItemCountLabel").Text);
        }

        [Fact]
        public void EscapeEndsTheGame()
        {
            bool exiting = false;
            // Cancelled, so that the other tests keep their game.
            EventHandler<ExitingEventArgs> onExiting = (sender, args) => { exiting = true; args.Cancel = true; };
            _game.Game.Exiting += onExiting;
            _game.Key(Keys.Escape);
            // The handler is removed before the assert, so later tests that share this game never
            // have their exit cancelled or flagged.
            _game.Game.Exiting -= onExiting;
            Assert.True(exiting);
        }
    }
}
