/*
 * One grid tile. It holds its column and row, its centre in world pixels, its floor sprite and the
 * piece occupying it. CanBePlaced is cleared while a piece holds the tile.
 */
using Microsoft.Xna.Framework;
using Zxenlib.Graphics;

namespace ShapeShipper.World
{
    public class Cell
    {
        public int Xlocation;
        public int Ylocation;
        public Vector2 WorldPosition;
        public WorldObject OccupyingObject;
        public Sprite Sprite;
        public bool CanBePlaced = true;

        public Cell(int x, int y, Sprite sprite)
        {
            Xlocation = x;
            Ylocation = y;
            Sprite = sprite;
            // Centre of the tile, using integer halving. With a resolution of 16, cell (2,0)
            // centres at (40,8).
            WorldPosition = new Vector2((x * Game1.WorldTileResolution) + Game1.WorldTileResolution/2, (y * Game1.WorldTileResolution) + Game1.WorldTileResolution/2);
        }

        public void ClearCell()
        {
            Xlocation = 0;
            Ylocation = 0;
            Sprite.Dispose();
            WorldPosition = Vector2.Zero;
        }
    }
}
