/*
 * A fixed obstacle piece. Awake adds a wall sprite. Place claims a free cell like the base
 * version, but skips the neighbour lookup and the effect position, and marks the wall as not
 * rotatable.
 */
using ShapeShipper.World;
using Zxenlib;

namespace ShapeShipper
{
    public class WallComponent : WorldObject
    {
        public WallComponent(GameObject parent): base(parent)
        { }

        public override void Awake()
        {
            SpriteComponent sprite = new SpriteComponent(Parent, "wall", "atlas", 0.1f, 0, 0);
            Parent.AddComponent(sprite);

            base.Awake();
        }

        public override void Place(Cell cell)
        {
            if (cell.CanBePlaced)
            {
                cell.CanBePlaced = false;
                cell.OccupyingObject = this;
                OccupiedCell = cell;
                Transform.Position = cell.WorldPosition;
                CanRotate = false;
            }
        }
    }
}
