/*
 * Checks the level that the fixture's first frame built: the viewport size, the loaded font, a 10
 * by 10 world, the starter near the origin, a placed goal, at least five walls, a required shape
 * from the known five and a HUD count starting at zero. It then marks every cell as unplaceable to
 * show that GetRandomCell returns null, and resets the world so that later tests sharing the
 * fixture do not inherit the blocked grid.
 */
using System.Linq;
using ShapeShipper.World;
using Xunit;
using Zxenlib.UI;

namespace ShapeShipper.Tests
{
    [Collection("game")]
    public class StartTests
    {
        private readonly GameFixture _game;

        public StartTests(GameFixture game)
        {
            _game = game;
        }

        [Fact]
        public void StartLoadsContentAndBuildsALevel()
        {
            GameManager manager = _game.Manager;
            Assert.Equal(480, _game.Game.GraphicsDevice.Viewport.Width);
            Assert.Equal(500, _game.Game.GraphicsDevice.Viewport.Height);
            Assert.NotNull(Game1.UiFont14);
            Assert.Equal(10, manager.World.Width);
            Assert.Equal(10, manager.World.Height);
            // The starter sits within the first three columns and rows.
            Assert.InRange(manager.Starter.OccupiedCell.Xlocation, 0, 2);
            Assert.InRange(manager.Starter.OccupiedCell.Ylocation, 0, 2);
            Assert.True(manager.Ender.WasPlaced());
            Assert.True(manager.World.Cells.Cast<Cell>().Count(c => c.OccupyingObject is WallComponent) >= 5);
            Assert.True(manager.Playing);
            Assert.Contains(manager.Ender.RequiredItem, new[] { "cubeitem", "cylinderitem", "prismitem", "sphereitem", "pyramiditem" });
            Assert.Equal("0 / " + manager.Ender.RequiredCount, GameFixture.Hud<Label>("_requiredItemCountLabel").Text);

            // With every cell taken there is no random cell to give, and no endless retry.
            foreach (Cell cell in manager.World.Cells)
                cell.CanBePlaced = false;
            Assert.Null(manager.World.GetRandomCell());
            // Without this reset, every test that runs after this one would start with no cell
            // free for placing.
            manager.ResetWorld();
        }
    }
}
