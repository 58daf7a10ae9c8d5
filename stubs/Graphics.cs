// Stands in for the Zxenlib engine library, which the repository does not hold.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Zxenlib.Graphics
{
    /// <summary>
    /// A texture and the named regions in it.
    /// </summary>
    public class Atlas
    {
        public Texture2D TextureAtlas;
        public Dictionary<string, Rectangle> Regions = new Dictionary<string, Rectangle>();
    }

    /// <summary>
    /// Holds the atlases, and updates and draws every registered drawable component.
    /// </summary>
    public class SpriteManager
    {
        public static SpriteManager Instance { get; private set; }

        private readonly GraphicsDevice _device;

        public Dictionary<string, Atlas> AtlasDictionary { get; } = new Dictionary<string, Atlas>();

        internal readonly List<DrawableGameObjectComponent> Drawables = new List<DrawableGameObjectComponent>();

        public SpriteManager(GraphicsDevice device)
        {
            _device = device;
            Instance = this;
        }

        /// <summary>
        /// Loads textureName.png from the data file's folder, and the regions that the file lists
        /// as &lt;region name x y width height/&gt;.
        /// </summary>
        public void AddAtlas(string id, string textureName, string dataPath)
        {
            // Callers build the path with Windows separators.
            dataPath = dataPath.Replace('\\', Path.DirectorySeparatorChar);
            Atlas atlas = new Atlas();
            atlas.TextureAtlas = Texture2D.FromFile(_device, Path.Combine(Path.GetDirectoryName(dataPath), textureName + ".png"));
            foreach (XElement region in XDocument.Load(dataPath).Root.Elements("region"))
            {
                atlas.Regions[(string)region.Attribute("name")] = new Rectangle((int)region.Attribute("x"),
                    (int)region.Attribute("y"), (int)region.Attribute("width"), (int)region.Attribute("height"));
            }
            AtlasDictionary[id] = atlas;
        }

        internal void Update(float deltaTime)
        {
            foreach (DrawableGameObjectComponent drawable in Drawables.ToArray())
            {
                if (drawable.IsEnabled)
                    drawable.DrawableComponentUpdate(deltaTime);
            }
        }

        public void Draw(SpriteBatch sb)
        {
            foreach (DrawableGameObjectComponent drawable in Drawables)
            {
                if (drawable.IsEnabled)
                    drawable.Draw(sb);
            }
        }
    }

    /// <summary>
    /// A named region of an atlas and how to draw it. Centred on its position unless
    /// OriginIsCenter is false; Layer orders it in a sorted batch.
    /// </summary>
    public class Sprite : IDisposable
    {
        public string AtlasId;
        public Rectangle SourceRect;
        public Rectangle DestinationRect;
        public Color DrawColor = Color.White;
        public float Rotation;
        public float RotationOffset;
        public bool OriginIsCenter = true;
        public int Xoffset;
        public int Yoffset;
        public SpriteEffects SpriteEffects;
        public float Layer;

        public Vector2 Origin => OriginIsCenter ? SourceRect.Size.ToVector2() / 2f : Vector2.Zero;

        public Sprite(string atlasId, string name)
        {
            AtlasId = atlasId;
            SourceRect = SpriteManager.Instance.AtlasDictionary[atlasId].Regions[name];
        }

        public void SetDrawLayer(float layer)
        {
            Layer = layer;
        }

        /// <summary>
        /// Draws at position, turned by degrees on top of its own rotation.
        /// </summary>
        public void Draw(SpriteBatch sb, Vector2 position, float degrees)
        {
            sb.Draw(SpriteManager.Instance.AtlasDictionary[AtlasId].TextureAtlas, position + new Vector2(Xoffset, Yoffset),
                SourceRect, DrawColor, MathHelper.ToRadians(degrees) + Rotation + RotationOffset, Origin, 1f,
                SpriteEffects, Layer);
        }

        /// <summary>
        /// The atlas texture is shared, so a sprite holds nothing of its own to free.
        /// </summary>
        public void Dispose() { }
    }

    /// <summary>
    /// Frames shown for frameTime seconds each; a looping animation starts over after the last.
    /// </summary>
    public class Animation
    {
        private readonly List<Sprite> _frames;
        private readonly float _frameTime;
        private float _time;

        public bool Loop;

        public Sprite CurrentFrame { get; private set; }

        public Animation(List<Sprite> frames, string atlasId, float frameTime, bool loop)
        {
            _frames = frames;
            _frameTime = frameTime;
            Loop = loop;
            CurrentFrame = frames[0];
        }

        public void SetLayer(float layer)
        {
            foreach (Sprite frame in _frames)
                frame.SetDrawLayer(layer);
        }

        public void Update(float deltaTime)
        {
            _time += deltaTime;
            int frame = (int)(_time / _frameTime);
            CurrentFrame = _frames[Loop ? frame % _frames.Count : Math.Min(frame, _frames.Count - 1)];
        }
    }

    /// <summary>
    /// Draws an animation's current frame at its owner's position and rotation.
    /// </summary>
    public class AnimatedSpriteComponent : DrawableGameObjectComponent
    {
        public Animation Animation { get; }

        public AnimatedSpriteComponent(GameObject parent, List<string> frameNames, string atlasId, float frameTime, float layer)
            : base(parent)
        {
            Animation = new Animation(frameNames.Select(name => new Sprite(atlasId, name)).ToList(), atlasId, frameTime, false);
            Animation.SetLayer(layer);
            RegisterWithSpriteManager();
        }

        public override void DrawableComponentUpdate(float deltaTime)
        {
            Animation.Update(deltaTime);
        }

        public override void Draw(SpriteBatch sb)
        {
            Animation.CurrentFrame.Draw(sb, Transform.Position, Transform.Rotation);
        }
    }
}
