using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ShapeShipper.World;
using Zxenlib;
using Zxenlib.ParticleSystem;

namespace ShapeShipper
{
    public enum ObjectRotation
    {
        Up = 0,
        Right = 1,
        Down = 2,
        Left = 3,
    }

    /// <summary>
    /// Base for anything placed on a grid cell: it owns cell occupancy, the four-way neighbour list
    /// and the rotation state.
    /// </summary>
    public class WorldObject : ObjectComponent
    {
        public ObjectRotation Rotation;
        public Cell OccupiedCell { get; protected set; }
        public List<Cell> Neighbors { get; private set; }
        public bool CanRotate { get; protected set; }
        
        protected ParticleSystem _effect;

        public WorldObject(GameObject parent): base(parent)
        {
            Neighbors = new List<Cell>();
            CanRotate = true;
        }

        /// <summary>
        /// Finds the neighboring cells for the cell this object is occupy.
        /// </summary>
        public void GetNeighbors()
        {
            if (OccupiedCell == null)
                return;

            //Get Left
            if (OccupiedCell.Xlocation > 0)
                Neighbors.Add(TileWorld.Instance.Cells[OccupiedCell.Xlocation - 1, OccupiedCell.Ylocation]);

            //Get Right
            if (OccupiedCell.Xlocation < TileWorld.Instance.Width - 1)
                Neighbors.Add(TileWorld.Instance.Cells[OccupiedCell.Xlocation + 1, OccupiedCell.Ylocation]);

            //Get Up
            if (OccupiedCell.Ylocation > 0)
                Neighbors.Add(TileWorld.Instance.Cells[OccupiedCell.Xlocation, OccupiedCell.Ylocation - 1]);

            //Get Down
            if (OccupiedCell.Ylocation < TileWorld.Instance.Height - 1)
                Neighbors.Add(TileWorld.Instance.Cells[OccupiedCell.Xlocation, OccupiedCell.Ylocation + 1]);

        }

        /// <summary>
        /// Gives the object a cell to occupy. Cells translate the WorldObject to a tile on the world making the game more interactable.
        /// </summary>
        public virtual void Place(Cell cell)
        {
            // An occupied or blocked cell is ignored silently and the object stays unplaced, so
            // WasPlaced stays false.
            if (cell.CanBePlaced)
            {
                cell.CanBePlaced = false;
                cell.OccupyingObject = this;
                OccupiedCell = cell;
                Transform.Position = cell.WorldPosition;

                if (_effect != null)
                    _effect.EmitPoint = new Vector2(Transform.Position.X - 8, Transform.Position.Y - 8);

                GetNeighbors();
            }
        }

        /// <summary>
        /// Checks if this object is placed into cell.
        /// </summary>
        public bool WasPlaced()
        {
            return OccupiedCell != null;
        }

        /// <summary>
        /// Rotates the WorldObject 90 degrees clockwise.
        /// </summary>
        public virtual void Rotate()
        {
            switch (Rotation)
            {
                case ObjectRotation.Up:
                    Rotation = ObjectRotation.Right;
                    Transform.Rotate(90);
                    break;
                case ObjectRotation.Right:
                    Rotation = ObjectRotation.Down;
                    Transform.Rotate(90);
                    break;
                case ObjectRotation.Down:
                    Rotation = ObjectRotation.Left;
                    Transform.Rotate(90);
                    break;
                case ObjectRotation.Left:
                    Rotation = ObjectRotation.Up;
                    Transform.Rotate(90);
                    break;
            }
        }

        /// <summary>
        /// Frees up the occupied cell and destroys object.
        /// </summary>
        public virtual void Clear()
        {
            // The cell is freed, so that another piece can be placed on it.
            if (OccupiedCell != null)
            {
                OccupiedCell.CanBePlaced = true;
                OccupiedCell.OccupyingObject = null;
            }
            OccupiedCell = null;
            Neighbors.Clear();
            _effect = null;
            CanRotate = false;
            GameObject.Destroy(Parent);
        }

    }
}
