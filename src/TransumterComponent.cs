/*
 * Reshapes one item at a time. CanReceiveItem tells a caller whether a conveyor on the intake side
 * may hand over its item, and ReceiveItem takes it. Update counts time once the item has stopped
 * moving, and at _transmuteTime it calls OutputItem. OutputItem reshapes the item and moves it
 * onto an empty conveyor on the output side. Rotate turns the intake and output offsets with the
 * piece, SetProduct chooses the recipe and its time, and CreatenewTransmuterGameObject builds a
 * ready-made piece.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShapeShipper.World;
using Zxenlib;
using Zxenlib.Audio;
using Zxenlib.ParticleSystem;

namespace ShapeShipper
{
    /// <summary>
    /// Transmutes an object from one shape to another over a period of time
    /// </summary>
    public class TransumterComponent : WorldObject
    {
        /// <summary>
        /// Seconds an arrived item must sit before output. SetProduct sets this per recipe.
        /// </summary>
        float _transmuteTime = 1f;
        float _currTime;

        /// <summary>
        /// Offsets in cells from the occupied cell. The constructor and Rotate always keep intake
        /// and output on opposite sides.
        /// </summary>
        Point _intakeTile;
        Point _outputTile;

        public string ItemProduced;
        public string ItemRequired;

        /// <summary>
        /// InputItem is the item being processed. Product points at the same item only while output
        /// is being attempted and is cleared after a successful handover.
        /// </summary>
        public ItemComponent InputItem;
        public ItemComponent Product;

        public TransumterComponent(GameObject parent) : base(parent)
        {
            ItemRequired = "cubeitem";
            ItemProduced = "cylinderitem";
            _intakeTile = new Point(-1, 0); //Left side
            _outputTile = new Point(1, 0);  //Right side
            // Starts at Right to match the left-intake, right-output offsets, so the first Rotate
            // moves to Down.
            Rotation = ObjectRotation.Right;
        }
        
        public override void Awake()
        {
            List<string> spriteNames = new List<string>();
            spriteNames.Add("transmuteeffect");

            _effect = new ParticleSystem(Parent, spriteNames, "atlas", 15);

            _effect.ParticleMaxVelocityX = 200;
            _effect.ParticleMinVelocityX = -200;
            _effect.ParticleMaxVelocityY = 200;
            _effect.ParticleMinVelocityY = -200;

            _effect.Loop = false;
            _effect.ParticleTimeToLive = 0.2f;
            _effect.Stop();

            Parent.AddComponent(_effect);

            base.Awake();
        }

        public override void Update(float deltaTime)
        {
            if(!GameManager.Instance.Playing)
            {
                return;
            }

            // Unplaced: forget the timer and any items so nothing carries over to a later
            // placement.
            if (!WasPlaced())
            {
                _currTime = 0f;
                InputItem = null;
                Product = null;
                return;
            }
                

            //Check if input item is waiting for processing
            if (InputItem != null && InputItem.IsMoving == false)
                _currTime += deltaTime;
            else if (InputItem == null)
                _currTime = 0;

            //Start processing item
            if (_currTime >= _transmuteTime)
            {
                //Create the product
                Product = InputItem;
                // If the output belt is blocked, the timer is not reset, so output is retried each
                // frame until the belt frees.
                OutputItem();
            
                //Make sure transmuter is ready for new item
                if(Product == null)
                    _currTime = 0;
            }
                

            base.Update(deltaTime);
        }

        /// <summary>
        /// Checks if the Transmuter can accept a given item from the input tile.
        /// </summary>
        public bool CanReceiveItem(ItemComponent item, Conveyor conveyor)
        {
            // Example: a transmuter at (5,3) facing Right has intake (-1,0). Only a conveyor at
            // (4,3) carrying ItemRequired qualifies, and only while nothing is being processed.
            return conveyor.OccupiedCell.Xlocation == OccupiedCell.Xlocation + _intakeTile.X &&
                   conveyor.OccupiedCell.Ylocation == OccupiedCell.Ylocation + _intakeTile.Y &&
                   item.Item == ItemRequired &&
                   InputItem == null;
        }

        /// <summary>
        /// Recieves an item from the conveyor belt feeding from the input tile.
        /// </summary>
        public void ReceiveItem(Conveyor conveyor)
        {
            InputItem = conveyor.ItemOnBelt;
            conveyor.ItemOnBelt = null;
            // The item moves to the transmuter's centre. Update waits for it to stop before
            // timing.
            InputItem.SetMove(Transform.Position);
        }

        /// <summary>
        /// Shifts the product into the produced item and moves it onto the conveyor belt at the output tile.
        /// </summary>
        public void OutputItem()
        {
            // GetTile returns null outside the grid, so output pointing off the edge never
            // happens.
            Cell outputCell = World.TileWorld.Instance.GetTile(OccupiedCell.Xlocation + _outputTile.X, OccupiedCell.Ylocation + _outputTile.Y);
            if (outputCell != null && outputCell.OccupyingObject is Conveyor)
            {
                Conveyor outputConvey = (Conveyor)outputCell.OccupyingObject;
                if (outputConvey != null && outputConvey.ItemOnBelt == null)
                {
                    // Reshaping waits until the target belt is empty, so a blocked item keeps its
                    // input shape.
                    Product.ShapeShiftItem(ItemProduced);
                    _effect.Play();
                    AudioContentManager.Instance.PlayEffect("transmute");
                    if (Product != null)
                    {
                        Product.SetMove(outputConvey.Transform.Position);
                        outputConvey.ItemOnBelt = Product;
                        InputItem = null;
                        Product = null;    
                    }
                }
            }
        }

        /// <summary>
        /// Rotates the Transmuter 90 degrees clockwise.
        /// </summary>
        public override void Rotate()
        {
            // Each case is a quarter turn clockwise, and the offsets turn with it. For example,
            // Right to Down puts intake above at (0,-1) and output below at (0,1).
            switch (Rotation)
            {
                case ObjectRotation.Up:
                    Rotation = ObjectRotation.Right;
                    Transform.Rotate(90);
                    _intakeTile = new Point(-1, 0); //Left side
                    _outputTile = new Point(1, 0);  //Right side
                    break;
                case ObjectRotation.Right:
                    Rotation = ObjectRotation.Down;
                    Transform.Rotate(90);
                    _intakeTile = new Point(0, -1); //Up side
                    _outputTile = new Point(0, 1);  //Down side
                    break;
                case ObjectRotation.Down:
                    Rotation = ObjectRotation.Left;
                    Transform.Rotate(90);
                    _intakeTile = new Point(1, 0); //Right side
                    _outputTile = new Point(-1, 0);  //Left side
                    break;
                case ObjectRotation.Left:
                    Rotation = ObjectRotation.Up;
                    Transform.Rotate(90);
                    _intakeTile = new Point(0, 1); //Down side
                    _outputTile = new Point(0, -1);  //Up side
                    break;
            }
        }

        /// <summary>
        /// Sets the item that the Transmuter makes, the item it requires and the time it takes.
        /// </summary>
        public void SetProduct(string newProduct)
        {
            // Recipes chain: cube becomes cylinder or sphere, cylinder becomes prism, and prism
            // becomes pyramid. An unlisted name leaves the current recipe and time unchanged.
            switch (newProduct)
            {
                case "cylinderitem":
                    ItemRequired = "cubeitem";
                    ItemProduced = newProduct;
                    _transmuteTime = 1f;
                    break;
                case "sphereitem":
                    ItemRequired = "cubeitem";
                    ItemProduced = newProduct;
                    _transmuteTime = 2f;
                    break;
                case "prismitem":
                    ItemRequired = "cylinderitem";
                    ItemProduced = newProduct;
                    _transmuteTime = 1.25f;
                    break;
                case "pyramiditem":
                    ItemRequired = "prismitem";
                    ItemProduced = newProduct;
                    _transmuteTime = 1.5f;
                    break;
            }
        }

        /// <summary>
        /// Creates a new Transmuter GameObject that makes the given product.
        /// </summary>
        public static GameObject CreatenewTransmuterGameObject(string product)
        {
            // The object name stays the same whatever the product.
            GameObject obj = GameObject.Create("NEW_CYLINDER_TRANSMUTER_OBJ");
            TransumterComponent transmuter = new TransumterComponent(obj);
            transmuter.SetProduct(product);
            SpriteComponent sprite = new SpriteComponent(obj, "transmuter", "atlas", 0.1f, 0, 0);
            sprite.Sprite.RotationOffset = 0;
            // The icon name is the product plus "icon_small", for example "sphereitemicon_small".
            // It draws at layer 0.09, in front of the body at 0.1, with alpha 0.25.
            SpriteComponent productSprite = new SpriteComponent(obj, transmuter.ItemProduced + "icon_small", "atlas", 0.09f, 0, 0);
            productSprite.Sprite.RotationOffset = 0;
            productSprite.Sprite.DrawColor = new Color(Color.White, 0.25f);

            obj.AddComponent(transmuter);
            obj.AddComponent(sprite);
            obj.AddComponent(productSprite);

            return obj;
        }

        public override void Clear()
        {
            // Items held here are on no belt, so they are destroyed together with the transmuter.
            if(InputItem != null)
                GameObject.Destroy(InputItem.Parent);
            if (Product != null)
                GameObject.Destroy(Product.Parent);
            base.Clear();
        }
    }
}
