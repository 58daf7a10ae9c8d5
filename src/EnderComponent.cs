/*
 * Runs the level's goal tile, which takes items of one required kind and counts them as delivered.
 * A conveyor hands over an item only when nothing is already in flight here and the item's kind
 * matches. Once that item stops moving, Update counts it, destroys it, and plays a particle burst
 * and the "despawn" sound. GameManager compares ItemsReceived with RequiredCount to detect a win.
 * SetConditions sets a new goal and zeroes the count.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Zxenlib;
using Zxenlib.Audio;
using Zxenlib.ParticleSystem;

namespace ShapeShipper
{
    public class EnderComponent : WorldObject
    {
        public string RequiredItem;
        public int RequiredCount;

        /// <summary>
        /// The item travelling onto this tile. While it is non-null, conveyors will not hand over
        /// another item.
        /// </summary>
        public ItemComponent ReceivingItem;

        public int ItemsReceived;

        public EnderComponent(GameObject parent)
            : base(parent) { }

        public override void Awake()
        {
            // Sets up a one-shot burst with velocities between -200 and 200 on each axis and a
            // particle lifetime of 0.2. It stays stopped until a delivery calls Play, and is added
            // to the parent so it runs with it.
            _effect = new ParticleSystem(base.Parent, new List<string> { "despawneffect" }, "atlas", 15);
            _effect.ParticleMaxVelocityX = 200;
            _effect.ParticleMinVelocityX = -200;
            _effect.ParticleMaxVelocityY = 200;
            _effect.ParticleMinVelocityY = -200;
            _effect.Loop = false;
            _effect.ParticleTimeToLive = 0.2f;
            _effect.Stop();
            base.Parent.AddComponent(_effect);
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

            // Counting waits until the item has reached this tile. ItemsReceived rises by exactly
            // one per item, so the win check can use equality.
            if (ReceivingItem != null && !ReceivingItem.IsMoving)
            {
                ItemsReceived++;
                GameObject.Destroy(ReceivingItem.Parent);
                ReceivingItem = null;
                _effect.Play();
                AudioContentManager.Instance.PlayEffect("despawn");
            }

            base.Update(deltaTime);
        }

        public bool CanReceiveItem(ItemComponent item)
        {
            // The item kinds are compared as exact, case-sensitive strings.
            if (item.Item == RequiredItem)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Takes the conveyor's item, steers it to this tile's position, and empties the conveyor's
        /// slot. Callers check ReceivingItem for null first, so an item already in flight is not
        /// replaced.
        /// </summary>
        public void ReceiveItem(Conveyor conveyor)
        {
            ReceivingItem = conveyor.ItemOnBelt;
            ReceivingItem.SetMove(Transform.Position);
            conveyor.ItemOnBelt = null;
        }

        public void SetConditions(string requiredItem, int requiredCount)
        {
            RequiredItem = requiredItem;
            RequiredCount = requiredCount;
            // The count restarts at zero, so the win check applies to the new goal only.
            ItemsReceived = 0;
        }

        public override void Clear()
        {
            if (ReceivingItem != null)
            {
                GameObject.Destroy(ReceivingItem.Parent);
            }

            base.Clear();
        }
    }
}
