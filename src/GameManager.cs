/*
 * Builds and runs a level. LoadContent creates the HUD, the tile world and the player. SetWorld
 * places a starter near the top-left, an ender toward the bottom, random walls, and a random goal
 * of item kind and count. Update sets Win and stops play once the goal count is reached.
 * ResetWorld clears the grid and calls SetWorld again. The HUD is created before SetWorld runs,
 * because SetWorld passes the goal to it.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ShapeShipper.World;
using Zxenlib;

namespace ShapeShipper
{
    public class GameManager
    {
        private GameObject _worldObject;

        private GameObject _playerObject;

        /// <summary>
        /// Conveyors and the Ender do nothing in Update while Playing is false. The HUD shows the
        /// level-complete panel whenever Win is true.
        /// </summary>
        public bool Playing;
        public bool Win;

        public static GameManager Instance { get; private set; }
        public StarterComponent Starter { get; private set;}
        public EnderComponent Ender { get; private set;}

        public Hud Hud { get; private set; }
        public TileWorld World { get; private set; }
        public Player Player { get; private set; }

        /// <summary>
        /// Used for both width and height, so the world is square.
        /// </summary>
        private int _worldSize = 10;

        public GameManager()
        {
            Instance = this;
        }

        public void LoadContent()
        {
            Hud = new Hud(this);
            Hud.Initialize();

            _worldObject = GameObject.Create("WorldObject");
            World = new TileWorld(_worldSize, _worldSize, _worldObject);
            _worldObject.AddComponent(World);

            SetWorld();

            _playerObject = GameObject.Create("PLAYER");
            Player = new Player(_playerObject);
            _playerObject.AddComponent(Player);

            // Centres the camera on the grid: 10 * 32 / 2 = 160 on both axes.
            Camera2D.Main.Transform.Position = new Vector2(_worldSize * Game1.WorldTileResolution / 2f, _worldSize * Game1.WorldTileResolution / 2f);
        }

        public void Update(float deltaTime)
        {
            Hud.Update(deltaTime);

            // Delivered items are counted one at a time, so equality is reached exactly. Setting
            // Playing to false then freezes belts and the Ender until the next SetWorld.
            if (Ender.ItemsReceived == Ender.RequiredCount)
            {
                Win = true;
                Playing = false;
            }
        }

        public void Draw(SpriteBatch sb)
        {
            sb.Begin();
            Hud.Draw(sb);
            sb.End();
        }

        private void SetWorld()
        {
            // Clearing Win hides the HUD's level-complete controls on its next update after a
            // reset.
            Win = false;

            World.GenerateWorld();
            GenerateStarter();
            GenerateEnder();
            GenerateWalls();

            string[] items = new string[] { "cubeitem", "cylinderitem", "prismitem", "sphereitem", "pyramiditem" };
            // Picks one of the five names at random. The same name is used as the atlas sprite for
            // the HUD's goal icon.
            string itemRequired = items[ZxGame.Random.Next(0, items.Length)];
            // The upper bound of Random.Next is exclusive, so the goal is 5 to 19 items.
            int itemCountRequired = ZxGame.Random.Next(5, 20);
            Ender.SetConditions(itemRequired, itemCountRequired);
            Hud.SetLevelInformation(itemRequired, itemCountRequired);

            Playing = true;
        }

        private void GenerateStarter()
        {
            GameObject obj = GameObject.Create("STARTER");
            Starter = new StarterComponent(obj);
            SpriteComponent sprite = new SpriteComponent(obj, "starter", "atlas");
            sprite.Sprite.SetDrawLayer(0.1f);
            obj.AddComponent(Starter);
            obj.AddComponent(sprite);
            // A single-argument Next starts at 0. With width and height 10, both coordinates fall
            // in 0..2, the top-left corner.
            Cell start = World.Cells[ZxGame.Random.Next(World.Width / 3), ZxGame.Random.Next(0, World.Height / 3)];
            Starter.Place(start);
        }

        private void GenerateEnder()
        {
            GameObject obj = GameObject.Create("Ender");
            Ender = new EnderComponent(obj);
            SpriteComponent sprite = new SpriteComponent(obj, "ender", "atlas");
            sprite.Sprite.SetDrawLayer(0.1f);
            obj.AddComponent(Ender);
            obj.AddComponent(sprite);
            // With a 10x10 world, x is Next(5, 7), giving 5 or 6, and y is Next(7, 10), giving 7
            // to 9.
            Cell end = World.Cells[ZxGame.Random.Next(World.Width / 2, World.Width - (World.Width / 3)), ZxGame.Random.Next(World.Height - World.Height / 3, World.Height)];
            Ender.Place(end);
        }

        private void GenerateWalls()
        {
            // For 10x10 this draws 4 to 24. The loop runs while i is less than or equal to
            // wallCount, so it creates one more wall than drawn: 5 to 25.
            int wallCount = ZxGame.Random.Next(4, (World.Height * World.Width) / 4);
            for (int i = 0; i <= wallCount; i++)
            {
                GameObject obj = GameObject.Create();
                WallComponent wall = new WallComponent(obj);
                obj.AddComponent(wall);

                wall.Place(World.GetRandomCell());
            }
        }

        public void ResetWorld()
        {
            // The grid is cleared before SetWorld places the new starter, ender and walls.
            World.ClearWorld();
            SetWorld();
        }
    }
}
