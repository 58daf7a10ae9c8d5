// Stands in for the Zxenlib engine library, which the repository does not hold.
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Audio;

namespace Zxenlib.Audio
{
    /// <summary>
    /// Sound effects by name, loaded from WAV files in the content folder.
    /// </summary>
    public class AudioContentManager
    {
        public static AudioContentManager Instance { get; private set; }

        private readonly string _contentDirectory;
        private readonly Dictionary<string, SoundEffect> _effects = new Dictionary<string, SoundEffect>();

        public AudioContentManager(string contentDirectory)
        {
            _contentDirectory = contentDirectory;
            Instance = this;
        }

        /// <summary>
        /// Loads asset.wav under name, once.
        /// </summary>
        public void ImportEffect(string name, string asset)
        {
            if (!_effects.ContainsKey(name))
                _effects[name] = SoundEffect.FromFile(Path.Combine(_contentDirectory, asset + ".wav"));
        }

        public void PlayEffect(string name)
        {
            _effects[name].Play();
        }
    }
}
