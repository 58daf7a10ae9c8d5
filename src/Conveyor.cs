/*
 * Runs a belt tile that carries at most one item and pushes it one cell onward in the direction
 * the belt faces. While the game is playing, each Update waits for the carried item to stop
 * moving, then looks up the neighbouring cell. The item goes to an empty conveyor there, to an
 * Ender that accepts its kind, or to a transmuter that agrees to take it. In the conveyor and
 * Ender hand-offs the receiver takes the item and this belt's slot is cleared. A factory method
 * builds new belts with a looping two-frame animation.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShapeShipper.World;
using Zxenlib;
using Zxenlib.Graphics;

namespace ShapeShipper
{
    public class Conveyor : WorldObject
    {
        /// <summary>
        /// Shared by every conveyor and built once in the static constructor from the belt_0 and
        /// belt_1 sprites with looping on.
        /// </summary>
        public static Animation Animation;

        /// <summary>
        /// The carried item, or null when the belt is empty. It is handed on only after it reports
        /// IsMoving as false, so it finishes arriving here before it is pushed further.
        /// </summary>
        public ItemComponent ItemOnBelt;

        public Conveyor(GameObject parent)
            : base(parent)
        {
            // New belts face right, so they push items toward X + 1 until rotated.
            Rotation = ObjectRotation.Right;
        }

        static Conveyor()
        {
            Sprite s1 = new Sprite("atlas", "belt_0") { RotationOffset = 0f };
            Sprite s2 = new Sprite("atlas", "belt_1") { RotationOffset = 0f };

            Animation = new Animation(new List<Sprite> { s1, s2 }, "atlas", 0.1f, true);
        }

        public override void Awake()
        {
            base.Awake();
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Update(float deltaTime)
        {
            if (!GameManager.Instance.Playing)
            {
                return;
            }

            // Handing the item on only after it stops means its SetMove target is not replaced
            // while it is still travelling onto this belt.
            if (ItemOnBelt != null && !ItemOnBelt.IsMoving)
            {
                // The result can be null, which Update treats as having nothing to hand to.
                Cell neighbor = CheckNeighborInTravelDirection();
                if (neighbor != null && neighbor.OccupyingObject != null)
                {
                    WorldObject occupyingObject = neighbor.OccupyingObject;

                    if (occupyingObject is Conveyor)
                    {
                        Conveyor occupyingConveyor = (Conveyor)occupyingObject;
                        // A full neighbouring belt blocks the hand-off. The item stays here and
                        // the check repeats on the next Update.
                        if (occupyingConveyor.ItemOnBelt == null)
                        {
                            // The receiver is given the item before this belt's slot is nulled,
                            // and SetMove steers the item toward the neighbour's position.
                            occupyingConveyor.ItemOnBelt = ItemOnBelt;
                            ItemOnBelt.SetMove(neighbor.OccupyingObject.Transform.Position);
                            ItemOnBelt = null;
                            return; //Exit to avoid null reference 
                        }
                    }

                    if (occupyingObject is EnderComponent)
                    {
                        EnderComponent occupyingEnder = (EnderComponent)occupyingObject;
                        // An Ender takes one item in flight at a time, and only one whose Item
                        // equals its RequiredItem. Otherwise the item waits on this belt.
                        if (occupyingEnder.ReceivingItem == null && occupyingEnder.CanReceiveItem(ItemOnBelt))
                        {
                            // ReceiveItem reads ItemOnBelt from this conveyor and clears it
                            // itself, so the next line sets an already-null field.
                            occupyingEnder.ReceiveItem(this);
                            ItemOnBelt = null;
                            return; //Exit to avoid null reference 
                        }
                    }

                    if (occupyingObject is TransumterComponent)
                    {
                        TransumterComponent occupyingTransmuter = (TransumterComponent)occupyingObject;
                        // The transmuter decides whether to accept, given both the item and this
                        // conveyor. Unlike the other two branches, this method does not clear
                        // ItemOnBelt here.
                        if (occupyingTransmuter.CanReceiveItem(ItemOnBelt, this))
                        {
                            occupyingTransmuter.ReceiveItem(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Maps the rotation to a grid step where Y grows downward. For example, a belt at (3,4)
        /// facing Up checks (3,3), and facing Down it checks (3,5). Any other rotation value
        /// returns null.
        /// </summary>
        public Cell CheckNeighborInTravelDirection()
        {
            switch (Rotation)
            {
                case ObjectRotation.Up:
                    return TileWorld.Instance.GetTile(OccupiedCell.Xlocation, OccupiedCell.Ylocation - 1);

                case ObjectRotation.Right:
                    return TileWorld.Instance.GetTile(OccupiedCell.Xlocation + 1, OccupiedCell.Ylocation);

                case ObjectRotation.Down:
                    return TileWorld.Instance.GetTile(OccupiedCell.Xlocation, OccupiedCell.Ylocation + 1);

                case ObjectRotation.Left:
                    return TileWorld.Instance.GetTile(OccupiedCell.Xlocation - 1, OccupiedCell.Ylocation);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Pairs a Conveyor with an animated sprite that uses the same two belt frames, loops, and
        /// draws on layer 0.1. Callers keep the returned object's Conveyor as the object the player
        /// is placing.
        /// </summary>
        public static GameObject CreateNewConveyorGameObject()
        {
            GameObject obj = GameObject.Create("NEW_CONVEYOR_OBJ");
            Conveyor conveyorComponent = new Conveyor(obj);
            AnimatedSpriteComponent beltAnim = new AnimatedSpriteComponent(obj, new List<string> { "belt_0", "belt_1" }, "atlas", 0.1f, 0);
            beltAnim.Animation.Loop = true;
            beltAnim.Animation.SetLayer(0.1f);
            obj.AddComponent(conveyorComponent);
            obj.AddComponent(beltAnim);

            return obj;
        }

        /// <summary>
        /// Destroys the carried item's game object along with the belt, so the item does not remain
        /// in the world after a clear.
        /// </summary>
        public override void Clear()
        {
            if (ItemOnBelt != null)
            {
                GameObject.Destroy(ItemOnBelt.Parent);
            }

            base.Clear();
        }
    }
}
