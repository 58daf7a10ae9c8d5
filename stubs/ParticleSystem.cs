// Stands in for the Zxenlib engine library, which the repository does not hold.
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Zxenlib.Graphics;

namespace Zxenlib.ParticleSystem
{
    /// <summary>
    /// Emits bursts of particles from EmitPoint, each with a random velocity in the set ranges and
    /// living ParticleTimeToLive seconds. A playing system bursts when added, and a looping one
    /// again whenever its burst has died. It draws itself in world space in its own batch.
    /// </summary>
    public class ParticleSystem : ObjectComponent
    {
        /// <summary>
        /// One moving sprite of a burst.
        /// </summary>
        private class Particle
        {
            public Sprite Sprite;
            public Vector2 Position;
            public Vector2 Velocity;
            public float Age;
        }

        public static List<ParticleSystem> AllParticleSystems { get; } = new List<ParticleSystem>();

        private readonly List<Sprite> _sprites;
        private readonly int _count;
        private readonly List<Particle> _particles = new List<Particle>();
        private bool _playing = true;

        public float ParticleMinVelocityX;
        public float ParticleMaxVelocityX;
        public float ParticleMinVelocityY;
        public float ParticleMaxVelocityY;
        public float ParticleTimeToLive = 1f;
        public bool Loop = true;
        public Vector2 EmitPoint;

        public ParticleSystem(GameObject parent, List<string> spriteNames, string atlasId, int count)
            : base(parent)
        {
            // Particles are drawn from their corner; callers offset EmitPoint by half a sprite.
            _sprites = spriteNames.Select(name => new Sprite(atlasId, name) { OriginIsCenter = false }).ToList();
            _count = count;
            AllParticleSystems.Add(this);
        }

        public override void Initialize()
        {
            if (_playing)
                Emit();
        }

        public void Play()
        {
            _playing = true;
            Emit();
        }

        public void Stop()
        {
            _playing = false;
        }

        public override void Update(float deltaTime)
        {
            foreach (Particle particle in _particles)
            {
                particle.Position += particle.Velocity * deltaTime;
                particle.Age += deltaTime;
            }
            _particles.RemoveAll(particle => particle.Age >= ParticleTimeToLive);

            if (_playing && Loop && _particles.Count == 0)
                Emit();
        }

        private void Emit()
        {
            for (int i = 0; i < _count; i++)
            {
                _particles.Add(new Particle
                {
                    Sprite = _sprites[ZxGame.Random.Next(_sprites.Count)],
                    Position = EmitPoint,
                    Velocity = new Vector2(Between(ParticleMinVelocityX, ParticleMaxVelocityX), Between(ParticleMinVelocityY, ParticleMaxVelocityY)),
                });
            }
        }

        private static float Between(float min, float max)
        {
            return min + (float)ZxGame.Random.NextDouble() * (max - min);
        }

        public void Draw(SpriteBatch sb)
        {
            if (_particles.Count == 0)
                return;

            sb.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.PointClamp, null, null, null,
                Camera2D.Main.GetTransformation(sb.GraphicsDevice));
            foreach (Particle particle in _particles)
                particle.Sprite.Draw(sb, particle.Position, 0f);
            sb.End();
        }

        internal override void OnDestroy()
        {
            AllParticleSystems.Remove(this);
        }
    }
}
