/*
 * Checks the game's sound layer in the shared, started game. It confirms that every cue name the
 * source code plays is in the sound bank, that in-game cues stop apart from the rest, and that
 * dimming and normalizing move the in-game volume over successive updates.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Xna.Framework.Audio;
using Xunit;

namespace Spoids.Tests
{
    // OpenAL needs a device: run with ALSOFT_DRIVERS=null where there is none. The started game
    // has run XACTAudio.init.
    [Collection("game")]
    public class AudioTests
    {
        [Fact]
        public void EveryCueTheCodePlaysIsInTheSoundBank()
        {
            // Climbs parent by parent from the test binary's folder until it finds one holding a
            // "src" folder, then reads all that folder's .cs files as one text.
            string src = AppContext.BaseDirectory;
            while (!Directory.Exists(System.IO.Path.Combine(src, "src")))
                src = System.IO.Path.GetDirectoryName(src.TrimEnd('/'));
            string code = string.Concat(Directory.GetFiles(System.IO.Path.Combine(src, "src"), "*.cs").Select(File.ReadAllText));
            // Names are the literal first arguments of playCue and playAndReturnCue calls, plus
            // every quoted word on the line that starts the alertCues initializer; Distinct counts
            // a cue played from many places once.
            var names = Regex.Matches(code, "(?:playCue|playAndReturnCue)\\(\"(\\w+)\"").Select(m => m.Groups[1].Value)
                .Concat(Regex.Matches(Regex.Match(code, "alertCues = new.*").Value, "\"(\\w+)\"").Select(m => m.Groups[1].Value))
                .Distinct().ToList();

            // This count changes whenever a literal cue is added to or removed from the source.
            Assert.Equal(23, names.Count);
            foreach (string name in names)
                XACTAudio.playAndReturnCue(name).Stop(AudioStopOptions.Immediate);
        }

        [Fact]
        public void InGameSoundsStopAsAGroupOfTheirOwn()
        {
            Cue heatRay = XACTAudio.playAndReturnCue("heatRay");
            Cue typing = XACTAudio.playAndReturnCue("typing");

            // The test expects heatRay to be an in-game sound and typing not to be, so only the
            // first stops here.
            XACTAudio.stopInGameSounds();
            Assert.False(heatRay.IsPlaying);
            Assert.True(typing.IsPlaying);

            XACTAudio.stopSounds();
            Assert.False(typing.IsPlaying);
        }

        [Fact]
        public void DimmingLowersTheInGameLevelStepByStepAndNormalizingRestoresIt()
        {
            SoundControl.dimInGameAudio();
            SoundControl.update(100);
            Assert.InRange(XACTAudio.xactSoundVolume, 0.31f, 0.99f);
            SoundControl.update(1000);
            Assert.Equal(0.3f, XACTAudio.xactSoundVolume);

            SoundControl.normalizeInGameAudio();
            SoundControl.update(1000);
            Assert.Equal(1f, XACTAudio.xactSoundVolume);
        }
    }
}
