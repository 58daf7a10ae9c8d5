/*
 * Owns the grid of Cells and draws it. Instance points to the most recently constructed world.
 * GenerateWorld fills every cell with a floor sprite at the back layer. GetTile and
 * GetTileFromWorldPosition map grid or pixel coordinates to a cell, or return null outside the
 * grid, and GetRandomCell picks a free cell. Each frame, DrawableComponentUpdate lays out floor
 * rectangles and Draw renders them. ClearWorld clears occupants, disposes sprites and drops the
 * array, which GenerateWorld then rebuilds.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zxenlib;
using Zxenlib.Graphics;

namespace ShapeShipper.World
{
    public class TileWorld : DrawableGameObjectComponent
    {
        private static TileWorld _instance;
        public static TileWorld Instance
        {
            get { return _instance; }
            private set { _instance = value; }
        }

        public int Width { get; }
        public int Height { get; }
        public Cell[,] Cells { get; private set; }

        public TileWorld(int width, int height, GameObject parent) : base(parent)
        {
            Width = width;
            Height = height;
            // Cells stay null until GenerateWorld runs, and Update and Draw read every cell, so
            // GenerateWorld must come first.
            Cells = new Cell[Width, Height];
            Instance = this;

            RegisterWithSpriteManager();
        }

        public Cell GetTileFromWorldPosition(int x, int y)
        {
            // Floored, so positions left of or above the grid fall outside it rather than on
            // column or row 0.
            x = (int)Math.Floor(x / (float)Game1.WorldTileResolution);
            // With a resolution of 16, x = -5 gives column -1 and so null, while x = 40 gives
            // column 2.
            y = (int)Math.Floor(y / (float)Game1.WorldTileResolution);

            return GetTile(x, y);
        }
        public Cell GetTile(int x, int y)
        {
            if (x >= 0 && x < Width && y >= 0 && y < Height)
                return Cells[x, y];

            return null;
        }

        public void GenerateWorld()
        {
            // Rebuilds the array at the same size after ClearWorld has set it to null.
            if (Cells == null)
                Cells = new Cell[Width, Height];

            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    Cells[x, y] = new Cell(x, y, new Sprite("atlas", "floor"));
                    Cells[x, y].Sprite.RotationOffset = 0f;
                    Cells[x, y].Sprite.OriginIsCenter = false;
                    Cells[x, y].Sprite.SetDrawLayer(1f);
                }
            }
        }

        public Cell GetRandomCell()
        {
            // Null when no cell is free, as retrying could then never end. Random.Next excludes
            // its upper bound, so Width and Height let the last column and row be picked.
            if (!Cells.Cast<Cell>().Any(c => c.CanBePlaced))
                return null;
            // Each retry is an independent pick, so the recursion grows deeper as more cells are
            // occupied.
            int x = ZxGame.Random.Next(0, Width);
            int y = ZxGame.Random.Next(0, Height);
            Cell cell = GetTile(x, y);
            if (cell != null && cell.CanBePlaced)
                return cell;
            else
                return GetRandomCell();
        }

        public override void DrawableComponentUpdate(float deltaTime)
        {
            foreach (Cell cell in Cells)
            {
                // Lays tiles out by source rectangle size rather than WorldTileResolution. With a
                // 16-pixel sprite, zero offsets and Transform at 0, column 3 starts at x = 48.
                cell.Sprite.DestinationRect = new Rectangle(
                    (int)(Transform.Position.X + cell.Sprite.Xoffset) + cell.Sprite.SourceRect.Width * cell.Xlocation,
                    (int)(Transform.Position.Y + cell.Sprite.Yoffset) + cell.Sprite.SourceRect.Height * cell.Ylocation,
                    cell.Sprite.SourceRect.Width,
                    cell.Sprite.SourceRect.Height);
            }
            base.DrawableComponentUpdate(deltaTime);
        }

        public override void Draw(SpriteBatch sb)
        {
            foreach (Cell cell in Cells)
            {
                // Each cell's texture is looked up by its sprite's atlas id.
                var texture = SpriteManager.Instance.AtlasDictionary[cell.Sprite.AtlasId].TextureAtlas;
                sb.Draw(texture,
                    cell.Sprite.DestinationRect,
                    cell.Sprite.SourceRect,
                    cell.Sprite.DrawColor,
                    cell.Sprite.Rotation + cell.Sprite.RotationOffset,
                    cell.Sprite.Origin,
                    cell.Sprite.SpriteEffects,
                    cell.Sprite.Layer);
            }

            base.Draw(sb);
        }

        public void ClearWorld()
        {
            foreach (Cell cell in Cells)
            {
                // The occupant's Clear frees the cell and destroys its GameObject before the cell
                // itself is reset.
                if (cell.OccupyingObject != null)
                    cell.OccupyingObject.Clear();
                cell.ClearCell();
            }

            // Anything that reads Cells after this needs GenerateWorld to run again first.
            Cells = null;
        }
    }
}
