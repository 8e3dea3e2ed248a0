using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Xunit;

namespace Spoids.Tests
{
    // OpenAL needs a device: run with ALSOFT_DRIVERS=null where there is none. The started game
    // has run XACTAudio.init.
    [Collection("game")]
    public class AudioTests
    {

        [Fact]
        public void CueIsPlayedThroughXactAudioAndStopped()
        {
            Cue typing = XACTAudio.playAndReturnCue("typing");
            XACTAudio.update();
            Assert.True(typing.IsPlaying);

            typing.Stop(AudioStopOptions.Immediate);
            Assert.False(typing.IsPlaying);
        }

        [Fact]
        public void EveryCueTheCodePlaysIsInTheSoundBank()
        {
            string src = AppContext.BaseDirectory;
            while (!Directory.Exists(System.IO.Path.Combine(src, "src")))
                src = System.IO.Path.GetDirectoryName(src.TrimEnd('/'));
            string code = string.Concat(Directory.GetFiles(System.IO.Path.Combine(src, "src"), "*.cs").Select(File.ReadAllText));
            var names = Regex.Matches(code, "(?:playCue|playAndReturnCue)\\(\"(\\w+)\"").Select(m => m.Groups[1].Value)
                .Concat(Regex.Matches(Regex.Match(code, "alertCues = new.*").Value, "\"(\\w+)\"").Select(m => m.Groups[1].Value))
                .Distinct().ToList();

            Assert.Equal(23, names.Count);
            foreach (string name in names)
                XACTAudio.playAndReturnCue(name).Stop(AudioStopOptions.Immediate);
        }

        [Fact]
        public void InGameSoundsStopAsAGroupOfTheirOwn()
        {
            Cue heatRay = XACTAudio.playAndReturnCue("heatRay");
            Cue typing = XACTAudio.playAndReturnCue("typing");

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

        [Fact]
        public void VideoPlaysPausesStopsAndEndsAtItsDuration()
        {
            // IntelVideo1 read through the stand-in's reader, copied with a 200 ms duration.
            byte[] xnb = File.ReadAllBytes("Content/IntelVideos/IntelVideo1.xnb");
            string dir = Directory.CreateTempSubdirectory().FullName;
            BitConverter.TryWriteBytes(xnb.AsSpan(xnb.Length - 12), 200);
            File.WriteAllBytes(System.IO.Path.Combine(dir, "Short.xnb"), xnb);
            VideoPlayback.setContentManager(new ContentManager(new GameServiceContainer(), dir));
            VideoPlayback.load("Short");
            Assert.Equal(TimeSpan.FromMilliseconds(200), VideoPlayback.getVideoDuration("Short"));

            VideoPlayback.play("Short");
            Assert.True(VideoPlayback.isPlaying());
            VideoPlayback.pause();
            Assert.False(VideoPlayback.isPlaying());
            Thread.Sleep(250);
            VideoPlayback.play("Short");
            Assert.True(VideoPlayback.isPlaying());
            VideoPlayback.stop();
            Assert.False(VideoPlayback.isPlaying());

            VideoPlayback.play("Short");
            Thread.Sleep(250);
            Assert.False(VideoPlayback.isPlaying());
        }
    }
}
