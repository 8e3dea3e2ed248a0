/*
 * Loads per-level transmission triggers from decrypted XML and plays their voice cues while a
 * level runs. init must run first: it fills one list per level and turns each cue into a full
 * path. reset picks the level and clears its flags, and update then polls that level's triggers
 * every frame. Only one transmission plays at a time, and a higher-priority one can cut in.
 */
namespace Spoids
{
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;

    internal class TransmissionTriggerSystem
    {
        private static List<List<TransmissionTrigger>> triggers = new List<List<TransmissionTrigger>>(10);
        private static int currentLevel;
        private static int timeSinceLastTransmission = 0;
        private static TransmissionTrigger activeTransmission;
        private static StringBuilder sb = new StringBuilder();

        public static void init()
        {
            int levelcount = 8;
            if (SpoidsGame.isDemo)
            {
                // List index i holds the file for level i + 1, and currentLevel indexes the list
                // directly.
                levelcount = 2;
            }

            for (int i = 0; i < levelcount; i++)
            {
                sb.Clear();
                sb.Append("Content/Messages/TransmissionTriggers/level");
                sb.Append(i + 1);
                sb.Append("Triggers.xml");

                Stream s = new FileStream(sb.ToString(), FileMode.Open, FileAccess.Read);
                BinaryReader br = new BinaryReader(s);
                // The decrypted bytes are deserialized from memory, so the file stream can close
                // at once.
                byte[] data = DataProtection.DecryptBytes(br.ReadBytes((int)br.BaseStream.Length), "<content-password>", "<content-salt>");
                br.Close();
                s.Close();

                s = new MemoryStream(data, 0, data.Length);

                XmlSerializer xs = new XmlSerializer(typeof(List<TransmissionTrigger>));
                triggers.Add((List<TransmissionTrigger>)xs.Deserialize(s));

                for (int q = 0; q < triggers[i].Count; q++)
                {
                    sb.Clear();
                   sb.Append(@"XACT/VisualizedSound/InGameTransmissions/Level");
                    sb.Append(i + 1);
                    sb.Append("/");
                    sb.Append(triggers[i][q].cue);
                    // The cue is overwritten with its full path, so init must not run twice or the
                    // prefix would be added again.
                    triggers[i][q].cue = sb.ToString();
                    Music.load(triggers[i][q].cue);
                }
                s.Close();
            }
        }

        public static void update(int milliseconds)
        {
            timeSinceLastTransmission += milliseconds;

            // The active slot frees only when the visuals have stopped and at least a second has
            // passed since it started, and then the game audio is restored.
            if (activeTransmission != null && !SoundVisuals.isPlaying && timeSinceLastTransmission > 1000)
            {
                activeTransmission = null;
                SoundControl.normalizeInGameAudio();
            }

            for (int i = 0; i < triggers[currentLevel].Count; i++)
            {
                TransmissionTrigger checker = triggers[currentLevel][i];

                if (checker.conditionMet())
                {
                    checker.triggered = true;
                    // Priority 5 or above plays even after the evacuation timer ends or the
                    // player's health reaches zero.
                    if (checker.priority >= 5 || (!EvacuationTimer.isDone() && Player.getHealth() > 0))
                    {

                        if (activeTransmission == null)
                        {
                            Music.playNoRepeat(checker.cue);
                            activeTransmission = checker;
                            SoundControl.dimInGameAudio();
                            timeSinceLastTransmission = 0;
                        }
                        else
                        {
                            // Equal priority never interrupts. In one pass the first met trigger
                            // starts playing, and a later one with higher priority replaces it.
                            if (checker.priority > activeTransmission.priority)
                            {
                                Music.stop();
                                activeTransmission = checker;
                                Music.playNoRepeat(checker.cue);
                                SoundControl.dimInGameAudio();
                                timeSinceLastTransmission = 0;
                            }
                        }
                    }
                }
            }
        }

        public static void reset(int level)
        {
            currentLevel = level;
            activeTransmission = null;
            Music.stop();
            for (int i = 0; i < triggers[currentLevel].Count; i++)
            {
                // Only the chosen level's flags are cleared.
                triggers[currentLevel][i].triggered = false;
            }
        }
    }
}
