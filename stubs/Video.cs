// SKELETON
using System;
using Microsoft.Xna.Framework.Graphics;
namespace Microsoft.Xna.Framework.Media
{
    public class Video { public TimeSpan Duration; }
    public class VideoPlayer
    {
        public MediaState State;
        public bool IsLooped;
        public float Volume;
        public TimeSpan PlayPosition;
        public void Play(Video v) { }
        public void Pause() { }
        public void Resume() { }
        public void Stop() { }
        public Texture2D GetTexture() { return null; }
    }
}
