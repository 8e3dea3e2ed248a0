using System;

namespace Spoids
{
    /// <summary>
    /// Lowers the in-game sounds while a voice plays and brings them back afterwards. The level
    /// moves toward its target a little every frame and reaches XACTAudio as its XACT sound level.
    /// </summary>
    static class SoundControl
    {
        const float NORMAL_LEVEL = 1f;
        const float DIMMED_LEVEL = 0.3f;
        /// <summary>
        /// A full change between the two levels takes 350 ms.
        /// </summary>
        const float LEVEL_CHANGE_PER_MS = (NORMAL_LEVEL - DIMMED_LEVEL) / 350f;

        static float level = NORMAL_LEVEL;
        static float targetLevel = NORMAL_LEVEL;

        public static void dimInGameAudio()
        {
            targetLevel = DIMMED_LEVEL;
        }

        public static void normalizeInGameAudio()
        {
            targetLevel = NORMAL_LEVEL;
        }

        public static void update(int milliseconds)
        {
            if (level == targetLevel)
                return;

            float change = LEVEL_CHANGE_PER_MS * milliseconds;
            if (level < targetLevel)
                level = Math.Min(targetLevel, level + change);
            else
                level = Math.Max(targetLevel, level - change);

            XACTAudio.setXACTSoundVolume(level);
        }
    }
}
