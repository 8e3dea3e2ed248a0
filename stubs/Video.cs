// Stand-in for XNA's Video, VideoPlayer and the content reader for videos: MonoGame DesktopGL has no
// video. A Video xnb names the reader "Microsoft.Xna.Framework.Content.VideoReader, Spoids" and holds
// the duration in milliseconds, the width and the height. The player keeps its state and play
// position by the clock, stops at the video's duration (a looped one starts over) and hands out a
// blank black texture of the video's size.
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Media;

namespace Microsoft.Xna.Framework.Media
{
    public class Video
    {
        public TimeSpan Duration { get; internal set; }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        internal IGraphicsDeviceService graphics;
    }

    public class VideoPlayer
    {
        Video video;
        MediaState state = MediaState.Stopped;
        Stopwatch clock = new Stopwatch();
        Texture2D frame;

        public bool IsLooped { get; set; }
        public float Volume { get; set; }

        public MediaState State
        {
            get
            {
                if (state == MediaState.Playing && !IsLooped && clock.Elapsed >= video.Duration)
                    Stop();
                return state;
            }
        }

        public TimeSpan PlayPosition
        {
            get
            {
                if (State == MediaState.Stopped)
                    return TimeSpan.Zero;
                if (IsLooped)
                    return TimeSpan.FromTicks(clock.Elapsed.Ticks % video.Duration.Ticks);
                return clock.Elapsed;
            }
        }

        /// <summary>
        /// Starts the video from its beginning.
        /// </summary>
        public void Play(Video v)
        {
            if (v != video)
                frame = null;
            video = v;
            clock.Restart();
            state = MediaState.Playing;
        }

        public void Pause()
        {
            if (State == MediaState.Playing)
            {
                clock.Stop();
                state = MediaState.Paused;
            }
        }

        public void Stop()
        {
            clock.Reset();
            state = MediaState.Stopped;
        }

        /// <summary>
        /// Made on the first call for a video, on the thread that draws.
        /// </summary>
        public Texture2D GetTexture()
        {
            if (frame == null)
            {
                frame = new Texture2D(video.graphics.GraphicsDevice, video.Width, video.Height);
                Color[] black = new Color[video.Width * video.Height];
                Array.Fill(black, Color.Black);
                frame.SetData(black);
            }
            return frame;
        }
    }
}

namespace Microsoft.Xna.Framework.Content
{
    public class VideoReader : ContentTypeReader<Video>
    {
        protected override Video Read(ContentReader input, Video existingInstance)
        {
            Video video = new Video();
            video.Duration = TimeSpan.FromMilliseconds(input.ReadInt32());
            video.Width = input.ReadInt32();
            video.Height = input.ReadInt32();
            video.graphics = (IGraphicsDeviceService)input.ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService));
            return video;
        }
    }
}
