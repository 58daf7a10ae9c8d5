/*
 * Turns the mouse and keyboard into game actions each frame. It maps the mouse to a world point
 * and the tile under it. A left click places the held object there and empties the hand only if
 * WasPlaced reports success. R rotates the held or hovered object, keys 1 to 5 swap the held
 * object for a new belt or transmuter, T resets the level, and Escape exits. Last, the held object
 * follows the cursor.
 */
using Microsoft.Xna.Framework.Input;
using Zxenlib;

namespace ShapeShipper
{
    public class PlayerInput
    {
        private Player _player;

        public PlayerInput(Player player)
        {
            _player = player;
        }

        public void HandleInput()
        {
            // Converts screen to world coordinates through the main camera. It then truncates to
            // whole numbers for the tile lookup, which may be null off the grid.
            var worldLocation = Camera2D.Main.ScreenToWorldPoint(Input.MousePosition.ToVector2());
            var overMouseTile = ShapeShipper.World.TileWorld.Instance.GetTileFromWorldPosition(worldLocation.ToPoint().X,
                worldLocation.ToPoint().Y);

            if (Input.GetButtonDown(0) && overMouseTile != null && _player.ObjectToPlace != null)
            {
                _player.ObjectToPlace.Place(overMouseTile);

                // If the placement did not succeed, the object stays in hand for another try.
                if (_player.ObjectToPlace.WasPlaced())
                {
                    _player.ObjectToPlace = null;
                }
            }

            if (Input.GetKeyDown(Keys.R))
            {
                // A held object is rotated first. Only with an empty hand does R rotate the
                // hovered object, and only if its CanRotate is true.
                if (_player.ObjectToPlace != null)
                {
                    _player.ObjectToPlace.Rotate();
                }
                else if (overMouseTile != null && overMouseTile.OccupyingObject != null)
                {
                    if (overMouseTile.OccupyingObject.CanRotate)
                    {
                        overMouseTile.OccupyingObject.Rotate();
                    }
                }
            }

            if (Input.GetKeyDown(Keys.D1))
            {
                // The previous held object is disabled and destroyed before the new one is
                // created, so only one unplaced object exists.
                if (_player.ObjectToPlace != null)
                {
                    _player.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(_player.ObjectToPlace.Parent);
                }

                GameObject obj = Conveyor.CreateNewConveyorGameObject();
                _player.ObjectToPlace = obj.GetComponentOfType<Conveyor>();
            }

            if (Input.GetKeyDown(Keys.D2))
            {
                if (_player.ObjectToPlace != null)
                {
                    _player.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(_player.ObjectToPlace.Parent);
                }

                // The item names passed here are the same five goal names that GameManager picks
                // from.
                GameObject obj = TransumterComponent.CreatenewTransmuterGameObject("cylinderitem");
                _player.ObjectToPlace = obj.GetComponentOfType<TransumterComponent>();
            }

            if (Input.GetKeyDown(Keys.D3))
            {
                if (_player.ObjectToPlace != null)
                {
                    _player.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(_player.ObjectToPlace.Parent);
                }

                GameObject obj = TransumterComponent.CreatenewTransmuterGameObject("prismitem");
                _player.ObjectToPlace = obj.GetComponentOfType<TransumterComponent>();
            }

            if (Input.GetKeyDown(Keys.D4))
            {
                if (_player.ObjectToPlace != null)
                {
                    _player.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(_player.ObjectToPlace.Parent);
                }

                GameObject obj = TransumterComponent.CreatenewTransmuterGameObject("sphereitem");
                _player.ObjectToPlace = obj.GetComponentOfType<TransumterComponent>();
            }

            if (Input.GetKeyDown(Keys.D5))
            {
                if (_player.ObjectToPlace != null)
                {
                    _player.ObjectToPlace.SetEnabled(false);
                    GameObject.Destroy(_player.ObjectToPlace.Parent);
                }

                GameObject obj = TransumterComponent.CreatenewTransmuterGameObject("pyramiditem");
                _player.ObjectToPlace = obj.GetComponentOfType<TransumterComponent>();
            }

            if (Input.GetKeyDown(Keys.T))
            {
                // Works at any time, not only after a win, unlike the HUD's next-level button.
                GameManager.Instance.ResetWorld();
            }

            if (Input.GetKeyDown(Keys.Escape))
            {
                Game1.Instance.Exit();
            }

            // Runs last, so a just-created object jumps to the cursor on the same frame. A placed
            // object stops following because the hand was cleared.
            if (_player.ObjectToPlace != null)
            {
                _player.ObjectToPlace.Transform.Position = worldLocation;
            }
        }
    }
}
