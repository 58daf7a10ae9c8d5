/*
 * Spawns cube items from a placed piece and hands them to an adjacent conveyor. While the game is
 * playing, the timer counts up each frame. Once it reaches _spawnDelay with no item waiting,
 * Update creates a GameObject with an item and a sprite at the spawner's position, then plays a
 * particle burst and a sound. On each frame the waiting item is offered to the first neighbouring
 * cell that holds a Conveyor, and it is handed over only if that belt is empty.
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
    public class StarterComponent : WorldObject
    {
        /// <summary>
        /// Seconds between spawns. _timerCurrent adds up frame time against this value.
        /// </summary>
        float _spawnDelay = 1f;
        float _timerCurrent;
        /// <summary>
        /// Item that has been spawned but not yet handed to a belt. While this is set, no new item
        /// is created.
        /// </summary>
        GameObject _objectOnSpawner;

        public StarterComponent(GameObject parent) : base(parent)
        {
        }

        public override void Awake()
        {
            List<string> spriteNames = new List<string>();
            spriteNames.Add("spawneffect");

            // One-shot burst, stopped until a spawn plays it.
            _effect = new ParticleSystem(Parent, spriteNames, "atlas", 15);

            // Velocities from -200 to 200 on both axes scatter particles in every direction.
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

        public override void Initialize()
        {
            // GetNeighbors returns without adding anything while unplaced, so an unplaced starter
            // gets no neighbours here.
            GetNeighbors();
            base.Initialize();
        }

        public override void Update(float deltaTime)
        {
            if (!GameManager.Instance.Playing)
                return;

            // An unplaced starter has no position or neighbours, so it neither spawns nor passes
            // items.
            if (!WasPlaced())
                return;

            _timerCurrent += deltaTime;
            // For example, with 0.25-second frames the fourth frame reaches 1.0 and spawns. The
            // timer resets even when an item is still waiting, so the count starts over.
            if (_timerCurrent >= _spawnDelay)
            {
                if (_objectOnSpawner == null)
                {
                    //Create new item
                    _objectOnSpawner = GameObject.Create();
                    ItemComponent item = new ItemComponent(_objectOnSpawner, "cubeitem");
                    item.SetMove(Transform.Position);
                    SpriteComponent sprite = new SpriteComponent(_objectOnSpawner, "cubeitem", "atlas", 1f, 0, 0);
                    sprite.Sprite.RotationOffset = 0f;
                    // Layer 0.09 keeps the item in front of the spawner and the floor.
                    sprite.Sprite.SetDrawLayer(0.09f);

                    _objectOnSpawner.AddComponent(item);
                    _objectOnSpawner.AddComponent(sprite);

                    _objectOnSpawner.Transform.Position = Transform.Position;
                    _effect.Play();
                    //Play Audio
                    AudioContentManager.Instance.PlayEffect("spawn");
                }

                //Reset Timer
                _timerCurrent = 0;
            }

            //Pass Cube to neighboring conveyor belts
            if (_objectOnSpawner != null)
            {
                // Neighbours are checked left, right, up, down. Only the first one holding a
                // conveyor is tried, even if its belt is full.
                Cell nextCell = Neighbors.FirstOrDefault(x => x.OccupyingObject is Conveyor);
                if (nextCell != null && nextCell.OccupyingObject is Conveyor)
                {
                    Conveyor conveyor = (Conveyor)nextCell.OccupyingObject;
                    if (conveyor.ItemOnBelt == null)
                    {
                        ItemComponent item = _objectOnSpawner.GetComponentOfType<ItemComponent>();
                        if (item != null)
                        {
                            // The item glides to the belt, and the conveyor now owns it. Resetting
                            // the timer makes the next spawn wait a full delay after the handover.
                            item.SetMove(conveyor.Transform.Position);
                            conveyor.ItemOnBelt = item;
                            _objectOnSpawner = null;
                            _timerCurrent = 0;
                        }
                    }
                }
            }

            base.Update(deltaTime);
        }

        public override void Clear()
        {
            // A waiting item is on no belt, so nothing else would remove it.
            if (_objectOnSpawner != null)
                GameObject.Destroy(_objectOnSpawner);
            base.Clear();
        }
    }
}
