/*
 * Holds the object the player is placing, which is null when the hand is empty, and passes every
 * update to its PlayerInput.
 */
using Zxenlib;

namespace ShapeShipper
{
    public class Player : ObjectComponent
    {
        private readonly PlayerInput _pInput;

        public WorldObject ObjectToPlace;

        public Player(GameObject parent)
            : base(parent)
        {
            _pInput = new PlayerInput(this);
        }

        public override void Update(float deltaTime)
        {
            _pInput.HandleInput();
        }
    }
}
