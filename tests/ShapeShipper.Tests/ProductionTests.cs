/*
 * Each test rebuilds the shared level through FindFree until a cell (the starter's, the goal's or
 * any) has the wanted neighbours free, then places belts and transmuters made by the game's own
 * factories or puts items straight onto belts. It then steps real frames with RunUntil until a
 * condition holds or time runs out. All tests share one Game1 and the GameManager singleton
 * through the "game" collection, so each one begins on a freshly reset world rather than on what
 * the last test left.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using ShapeShipper.World;
using Xunit;
using Zxenlib.UI;
using static ShapeShipper.Tests.GameFixture;

namespace ShapeShipper.Tests
{
    /// <summary>
    /// The production chain in the running game: spawn, carry, transmute, deliver, win, and the
    /// rules the hand-offs rest on.
    /// </summary>
    [Collection("game")]
    public class ProductionTests
    {
        private readonly GameFixture _game;

        private GameManager Manager => _game.Manager;

        public ProductionTests(GameFixture game)
        {
            _game = game;
        }

        /// <summary>
        /// With no turns a belt carries toward +x, as the first test's belts to the right of the
        /// starter show; one clockwise turn makes it carry toward +y.
        /// </summary>
        private static Conveyor Belt(Cell cell, int turns = 0)
        {
            return Place<Conveyor>(Conveyor.CreateNewConveyorGameObject(), cell, turns);
        }

        /// <summary>
        /// Only one of the two shapes can equal RequiredItem, so First always finds the other one
        /// and never throws.
        /// </summary>
        private string OtherShape => new[] { "cubeitem", "prismitem" }.First(shape => shape != Manager.Ender.RequiredItem);

        [Fact]
        public void TheStarterSpawnsCubesThatBeltsCarryTheWayTheyFace()
        {
            Cell start = _game.FindFree(cell => cell == Manager.Starter.OccupiedCell, (1, 0), (2, 0));
            Conveyor first = Belt(At(start, 1, 0));
            Conveyor second = Belt(At(start, 2, 0));

            // The cube must cross the first belt and come to rest on the second, ending within
            // half a unit of that belt's position.
            Assert.True(_game.RunUntil(() => second.ItemOnBelt != null && !second.ItemOnBelt.IsMoving));
            Assert.Equal("cubeitem", second.ItemOnBelt.Item);
            Assert.InRange(Vector2.Distance(second.Transform.Position, second.ItemOnBelt.Transform.Position), 0f, 0.5f);
        }

        [Fact]
        public void ATransmuterTurnsItsIntakeIntoItsProductOnItsOutputBelt()
        {
            // Down from the starter, so the belts and the transmuter are turned once.
            Cell start = _game.FindFree(cell => cell == Manager.Starter.OccupiedCell, (0, 1), (0, 2), (0, 3));
            Belt(At(start, 0, 1), 1);
            Place<TransumterComponent>(TransumterComponent.CreatenewTransmuterGameObject("cylinderitem"), At(start, 0, 2), 1);
            Conveyor output = Belt(At(start, 0, 3), 1);

            // The limit is longer than the default eight seconds because the item passes a belt
            // and the transmuter before it reaches the output.
            Assert.True(_game.RunUntil(() => output.ItemOnBelt != null, 10));
            Assert.Equal("cylinderitem", output.ItemOnBelt.Item);
        }

        [Fact]
        public void TheGoalCountsTheRequiredShape()
        {
            Cell goal = _game.FindFree(cell => cell == Manager.Ender.OccupiedCell, (-1, 0));
            ItemComponent item = PutItem(Manager.Ender.RequiredItem, Belt(At(goal, -1, 0)));

            // A counted item is destroyed, and the HUD label shows the received count over
            // RequiredCount, here "1 / n".
            Assert.True(_game.RunUntil(() => Manager.Ender.ItemsReceived == 1));
            Assert.True(item.Parent.IsDestroyed);
            Assert.Equal("1 / " + Manager.Ender.RequiredCount, Hud<Label>("_requiredItemCountLabel").Text);
        }

        [Fact]
        public void MeetingTheCountWinsAndTheNewGameButtonMakesTheNextLevel()
        {
            Cell goal = _game.FindFree(cell => cell == Manager.Ender.OccupiedCell, (-1, 0));
            // Setting the required count to 1 lets a single delivery win.
            Manager.Ender.SetConditions(Manager.Ender.RequiredItem, 1);
            PutItem(Manager.Ender.RequiredItem, Belt(At(goal, -1, 0)));

            Assert.True(_game.RunUntil(() => Manager.Win));
            // Playing and the level-complete image are checked only after one more frame following
            // Win.
            _game.Game.RunOneFrame();
            Assert.False(Manager.Playing);
            Assert.True(Hud<Image>("_levelCompleteImage").IsEnabled);
            StarterComponent oldStarter = Manager.Starter;

            // Click presses and then releases over two frames at the button's centre; a different
            // Starter object shows that a new level was built.
            _game.Click(Hud<Button>("_nextLevelButton").Bounds.Center);

            Assert.NotSame(oldStarter, Manager.Starter);
            Assert.True(Manager.Playing);
            Assert.False(Hud<Image>("_levelCompleteImage").IsEnabled);
            Assert.Equal("0 / " + Manager.Ender.RequiredCount, Hud<Label>("_requiredItemCountLabel").Text);
        }

        [Fact]
        public void ATransmuterTakesOnlyItsShapeAndOnlyFromItsIntakeSide()
        {
            // The offset (0, 0) also requires the origin cell itself to be free.
            Cell cell = _game.FindFree(c => true, (0, 0), (-1, 0), (0, -1));
            TransumterComponent transmuter = Place<TransumterComponent>(TransumterComponent.CreatenewTransmuterGameObject("cylinderitem"), cell);
            // The prism comes from the intake side but is the wrong shape, while the cube is the
            // right shape but arrives from above, off the unturned intake side.
            PutItem("prismitem", Belt(At(cell, -1, 0)));
            ItemComponent cubeAbove = PutItem("cubeitem", Belt(At(cell, 0, -1), 1));

            // With a condition that is never true, RunUntil just steps frames for 0.3 seconds.
            _game.RunUntil(() => false, 0.3);
            Assert.Null(transmuter.InputItem);

            // Turned to face down, its intake is the belt above.
            transmuter.Rotate();
            Assert.True(_game.RunUntil(() => transmuter.InputItem == cubeAbove));
        }

        [Fact]
        public void ABeltKeepsItsItemWhileTheBeltAheadIsFullOrTheGoalRefusesIt()
        {
            Cell goal = _game.FindFree(cell => cell == Manager.Ender.OccupiedCell, (-1, 0), (-2, 0));
            Conveyor behind = Belt(At(goal, -2, 0));
            Conveyor beforeGoal = Belt(At(goal, -1, 0));
            ItemComponent waiting = PutItem("cubeitem", behind);
            ItemComponent refused = PutItem(OtherShape, beforeGoal);

            // The goal refuses the other shape, so beforeGoal keeps it, and behind keeps its cube
            // because the belt ahead is full.
            _game.RunUntil(() => false, 0.3);
            Assert.Same(refused, beforeGoal.ItemOnBelt);
            Assert.Same(waiting, behind.ItemOnBelt);
            Assert.Null(Manager.Ender.ReceivingItem);
            Assert.Equal(0, Manager.Ender.ItemsReceived);
        }
    }
}
