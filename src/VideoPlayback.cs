/*
 * Wraps one shared XNA VideoPlayer in static methods. Videos are loaded once per alias through the
 * ContentManager given to setContentManager, then played by alias. Only one video plays at a time,
 * and play calls made while one is playing are ignored. The draw methods remember the last frame
 * they received, so a picture stays on screen when no new frame comes, until invalidateLastFrame
 * clears it.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Content;

namespace Spoids
{
    class VideoPlayback
    {
        static VideoPlayer player = new VideoPlayer();
        static Dictionary<string, Video> loadedVideos = new Dictionary<string, Video>();
        static ContentManager content;
        /// <summary>
        /// The last non-null frame from the player, shared by all draw methods.
        /// </summary>
        static Texture2D lastValidFrame = null;

        public static void setContentManager(ContentManager c)
        {
            content = c;
        }

        public static void load(string alias)
        {
            // Loading an alias that is already present does nothing, so the first video loaded
            // under that alias is kept.
            if (!loadedVideos.ContainsKey(alias))
            {
                loadedVideos.Add(alias, content.Load<Video>(alias));
            }
        }

        public static void unload(string alias)
        {
            if (loadedVideos.ContainsKey(alias))
            {
                // Only the dictionary entry is dropped here; the ContentManager is not asked to
                // unload anything.
                loadedVideos.Remove(alias);
            }
        }

        public static void play(string alias)
        {
            play(alias, false);
        }

        public static void play(string alias, bool loop)
        {
            // A call made while a video is playing is ignored, even one for another video or loop
            // setting; an alias never loaded makes the dictionary lookup throw.
            if (player.State != MediaState.Playing)
            {
                player.IsLooped = loop;
                player.Play(loadedVideos[alias]);
            }
        }

        public static void stop()
        {
            if (player.State == MediaState.Playing)
            {
                player.Stop();
            }
        }

        public static void pause()
        {
            if (player.State == MediaState.Playing)
            {
                player.Pause();
            }
        }

        public static void setVolume(float volume)
        {
            player.Volume = volume;
        }

        public static void draw(Vector2 ul, Vector2 size, float alpha)
        {
            try
            {
                // Any exception from GetTexture is swallowed, and the previous frame is drawn
                // instead.
                Texture2D frame = player.GetTexture();
                if (frame != null)
                {
                    lastValidFrame = frame;
                }
            }
            catch
            {

            }

            if (lastValidFrame != null)
            {
                Color color = Color.White * alpha;
                XnaUtility.drawTexture(ref lastValidFrame, ref ul, ref size, ref color);
            }
        }

        public static void drawCentered(Vector2 ul, Vector2 size, float alpha)
        {
            // A new frame is requested only while playing, so after stop or pause the last frame
            // stays on screen.
            if (player.State == MediaState.Playing)
            {
                Texture2D frame = player.GetTexture();
                if (frame != null)
                {
                    lastValidFrame = frame;
                }
            }

            if (lastValidFrame != null)
            {
                Color color = Color.White * alpha;
                XnaUtility.drawTextureCentered(ref lastValidFrame, ref ul, ref size, ref color);
            }
        }

        public static void drawLastValidFrameCentered(Vector2 ul, Vector2 size, float alpha)
        {
            if (lastValidFrame != null)
            {
                Color color = Color.White * alpha;
                XnaUtility.drawTextureCentered(ref lastValidFrame, ref ul, ref size, ref color);
            }
        }

        public static void invalidateLastFrame()
        {
            // After this call, the draw methods show nothing until the player yields a new frame.
            lastValidFrame = null;
        }

        public static Texture2D getFrame()
        {
            // Unlike the draw methods, this neither catches exceptions nor updates lastValidFrame.
            return player.GetTexture();
        }

        public static bool isPlaying()
        {
            return player.State == MediaState.Playing;
        }

        public static float getPlayPosition()
        {
            // The total elapsed time in milliseconds.
            return (float)player.PlayPosition.TotalMilliseconds;
        }

        public static TimeSpan getVideoDuration(string alias)
        {
            // Throws if the alias has not been loaded.
            return loadedVideos[alias].Duration;
        }
    }
}
