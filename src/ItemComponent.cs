/*
 * Moves a single item on the belts toward its destination. It holds an item-kind name and glides
 * toward a destination at a fixed speed each update. It reports IsMoving until it arrives, which
 * conveyors and the Ender check before passing it on. ShapeShiftItem changes both the kind name
 * and the sprite.
 */
using Microsoft.Xna.Framework;
using Zxenlib;
using Zxenlib.Graphics;

namespace ShapeShipper
{
    public class ItemComponent : ObjectComponent
    {
        public string Item { get; private set; }

        /// <summary>
        /// Holds the zero vector until SetMove is first called.
        /// </summary>
        private Vector2 _destination;

        /// <summary>
        /// An exact comparison. It becomes false only because Update snaps the position onto the
        /// destination once close.
        /// </summary>
        public bool IsMoving { get { return _destination != Transform.Position; } }

        /// <summary>
        /// Distance per unit of deltaTime. For example, crossing one 32-pixel tile takes 32 / 50 =
        /// 0.64 units.
        /// </summary>
        private float _speed = 50f;

        public ItemComponent(GameObject parent, string item)
            : base(parent)
        {
            Item = item;
        }

        public void SetMove(Vector2 worldLocation)
        {
            _destination = worldLocation;
        }

        public override void Update(float deltaTime)
        {
            if (Transform.Position != _destination)
            {
                Vector2 direction = _destination - Transform.Position;
                // Normalizing is safe from a zero vector here because the positions were just
                // checked to differ.
                direction.Normalize();
                Vector2 translation = direction * _speed * deltaTime;
                Transform.Translate(translation);
            }

            // Snaps the destination to the current position within 0.5, since fixed-size steps
            // seldom land exactly on the target. That makes IsMoving false.
            if (Vector2.Distance(Transform.Position, _destination) <= 0.5f)
            {
                _destination = Transform.Position;
            }

            base.Update(deltaTime);
        }

        /// <summary>
        /// Requires a SpriteComponent on the parent, whose sprite is replaced with the atlas frame
        /// named by newItem.
        /// </summary>
        public void ShapeShiftItem(string newItem)
        {
            SpriteComponent sc = Parent.GetComponentOfType<SpriteComponent>();
            sc.SetSprite(new Sprite("atlas", newItem) { RotationOffset = 0f });
            Item = newItem;
        }
    }
}
