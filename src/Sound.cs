/*
 * Caches sound effects by alias through a content manager that must be set before load. play fires
 * a cached effect and ignores unknown aliases. setVolume writes the global
 * SoundEffect.MasterVolume, so it affects every effect at once.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;

namespace Spoids
{
    class Sound
    {
        static Dictionary<string, SoundEffect> loadedSounds = new Dictionary<string, SoundEffect>();

        static ContentManager content;
        static float volume = 1;
        
        public static void setContentManager(ContentManager c)
        {
            content = c;
        }

        public static void setVolume(float v)
        {
            volume = v;
            SoundEffect.MasterVolume = v;
        }

        public static float getVolume()
        {
            return volume;
        }

        /// <summary>
        /// Loading an alias that is already cached does nothing.
        /// </summary>
        public static void load(string alias)
        {
            if (!loadedSounds.ContainsKey(alias))
            {
                loadedSounds.Add(alias, content.Load<SoundEffect>(alias));
            }
        }

        /// <summary>
        /// An alias that is not cached is ignored.
        /// </summary>
        public static void unload(string alias)
        {
            if (loadedSounds.ContainsKey(alias))
            {
                // Unloading through the content manager also drops its cached copy.
                content.UnloadAsset(alias);
                loadedSounds.Remove(alias);
            }
        }

        /// <summary>
        /// Plays only effects already loaded; any other alias is ignored.
        /// </summary>
        public static void play(string alias)
        {
            if (loadedSounds.ContainsKey(alias))
            {
                loadedSounds[alias].Play();
            }
        }

    }
}
