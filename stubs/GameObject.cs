// Stands in for the Zxenlib engine library, which the repository does not hold.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zxenlib.Graphics;

namespace Zxenlib
{
    /// <summary>
    /// A named holder of components sharing one Transform. Every live object is updated each
    /// frame; objects may be created and destroyed from inside those updates.
    /// </summary>
    public class GameObject
    {
        private static readonly List<GameObject> _liveObjects = new List<GameObject>();

        private readonly List<ObjectComponent> _components = new List<ObjectComponent>();

        public string Name { get; }
        public Transform Transform { get; } = new Transform();
        public bool IsDestroyed { get; private set; }

        private GameObject(string name)
        {
            Name = name;
        }

        public static GameObject Create(string name = "GameObject")
        {
            GameObject obj = new GameObject(name);
            _liveObjects.Add(obj);
            return obj;
        }

        /// <summary>
        /// Removes the object and lets go of everything its components update and draw.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            obj.IsDestroyed = true;
            _liveObjects.Remove(obj);
            foreach (ObjectComponent component in obj._components)
                component.OnDestroy();
        }

        /// <summary>
        /// Adds the component, then runs its Awake and Initialize.
        /// </summary>
        public void AddComponent(ObjectComponent component)
        {
            _components.Add(component);
            component.Awake();
            component.Initialize();
        }

        public T GetComponentOfType<T>() where T : ObjectComponent
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        internal static void UpdateAll(float deltaTime)
        {
            // Copies, because updates create and destroy objects.
            foreach (GameObject obj in _liveObjects.ToArray())
            {
                foreach (ObjectComponent component in obj._components.ToArray())
                {
                    if (!obj.IsDestroyed && component.IsEnabled)
                        component.Update(deltaTime);
                }
            }
        }
    }

    /// <summary>
    /// A piece of behaviour on a GameObject, updated each frame with the frame's seconds while
    /// enabled.
    /// </summary>
    public class ObjectComponent
    {
        public GameObject Parent { get; }
        public Transform Transform => Parent.Transform;
        public bool IsEnabled { get; private set; } = true;

        public ObjectComponent(GameObject parent)
        {
            Parent = parent;
        }

        public virtual void Awake() { }

        public virtual void Initialize() { }

        public virtual void Update(float deltaTime) { }

        public void SetEnabled(bool enabled)
        {
            IsEnabled = enabled;
        }

        /// <summary>
        /// Runs when the owner is destroyed, so registries drop the component.
        /// </summary>
        internal virtual void OnDestroy() { }
    }

    /// <summary>
    /// A component that the sprite manager updates and draws in the world batch once registered.
    /// </summary>
    public class DrawableGameObjectComponent : ObjectComponent
    {
        public DrawableGameObjectComponent(GameObject parent) : base(parent) { }

        public void RegisterWithSpriteManager()
        {
            SpriteManager.Instance.Drawables.Add(this);
        }

        public virtual void DrawableComponentUpdate(float deltaTime) { }

        public virtual void Draw(SpriteBatch sb) { }

        internal override void OnDestroy()
        {
            SpriteManager.Instance.Drawables.Remove(this);
        }
    }

    /// <summary>
    /// Position in world units and rotation in degrees, clockwise on screen.
    /// </summary>
    public class Transform
    {
        public Vector2 Position;
        public float Rotation;

        public void Rotate(float degrees)
        {
            Rotation = (Rotation + degrees) % 360f;
        }

        public void Translate(Vector2 translation)
        {
            Position += translation;
        }
    }

    /// <summary>
    /// Draws one sprite at its owner's position and rotation.
    /// </summary>
    public class SpriteComponent : DrawableGameObjectComponent
    {
        public Sprite Sprite { get; private set; }

        public SpriteComponent(GameObject parent, string spriteName, string atlasId)
            : this(parent, spriteName, atlasId, 0f, 0, 0) { }

        public SpriteComponent(GameObject parent, string spriteName, string atlasId, float layer, int xOffset, int yOffset)
            : base(parent)
        {
            Sprite = new Sprite(atlasId, spriteName) { Xoffset = xOffset, Yoffset = yOffset };
            Sprite.SetDrawLayer(layer);
            RegisterWithSpriteManager();
        }

        public void SetSprite(Sprite sprite)
        {
            Sprite = sprite;
        }

        public override void Draw(SpriteBatch sb)
        {
            Sprite.Draw(sb, Transform.Position, Transform.Rotation);
        }
    }
}
