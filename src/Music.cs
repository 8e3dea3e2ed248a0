/*
 * Caches songs by alias through a content manager that must be set before load is called, and
 * wraps MediaPlayer. play and playNoRepeat start a song only if nothing is playing. checkStatus,
 * called repeatedly, stops playback when the play position stays the same for several calls in a
 * row.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    class Music
    {
        static Dictionary<string, Song> loadedMusic = new Dictionary<string, Song>();

        static ContentManager content;
        /// <summary>
        /// Starts at 0 and is applied to MediaPlayer again when the content manager is set.
        /// </summary>
        static float volume = 0;

        static int lastDurationMatchCount = 0;

        static TimeSpan currentPosition;
        static TimeSpan lastTimeDuration;

        /// <summary>
        /// Positions below 250 ms are never treated as stalled, so a song that has just started is
        /// not stopped.
        /// </summary>
        static TimeSpan shortTime = new TimeSpan(0, 0, 0, 0, 250);

        public static void setContentManager(ContentManager c)
        {
            content = c;
            setVolume(volume);
        }

        /// <summary>
        /// Counts consecutive calls where the position is unchanged and at least 250 ms. The fifth
        /// such call stops the player. Any change, or a state other than Playing, resets the count;
        /// for example, four equal readings followed by a new one start over at 0.
        /// </summary>
        public static void checkStatus()
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                currentPosition = MediaPlayer.PlayPosition;

                //check to see if we played for 0.5 seconds with a lastDurationMatch equal in value to the current duration of PlayPosition
                if (lastTimeDuration == currentPosition && currentPosition >= shortTime)
                {
                    if (++lastDurationMatchCount >= 5)
                    {
                        MediaPlayer.Stop();
                        lastDurationMatchCount = 0;
                    }
                }
                else
                {
                    lastDurationMatchCount = 0;
                }
                // Stored for comparison on the next call.
                lastTimeDuration = MediaPlayer.PlayPosition;
                
            }
            else
            {
                lastDurationMatchCount = 0;
            }
        }

        public static void setVolume(float v)
        {
            volume = v;
            MediaPlayer.Volume = volume;
        }

        public static float getVolume()
        {
            return volume;
        }

        /// <summary>
        /// Loading an alias that is already cached does nothing, so repeated calls share one Song.
        /// </summary>
        public static void load(string alias)
        {
            if (!loadedMusic.ContainsKey(alias))
            {
                loadedMusic.Add(alias, content.Load<Song>(alias));
            }
        }

        /// <summary>
        /// Disposes and forgets the song; an alias that is not cached is ignored.
        /// </summary>
        public static void unload(string alias)
        {
            if (loadedMusic.ContainsKey(alias))
            {
                loadedMusic[alias].Dispose();
                loadedMusic.Remove(alias);
            }
        }

        public static bool isStopped()
        {
            return (MediaPlayer.State == MediaState.Stopped);
        }

        /// <summary>
        /// An unknown alias does nothing. If music is already playing, only IsRepeating changes. On
        /// a fresh start, the stall tracking is reset so the previous song's position is not
        /// compared.
        /// </summary>
        public static void playNoRepeat(string alias)
        {
            if (loadedMusic.ContainsKey(alias))
            {
                MediaPlayer.IsRepeating = false;
                if (MediaPlayer.State != MediaState.Playing)
                {
                    MediaPlayer.Play(loadedMusic[alias]);
                    lastTimeDuration = new TimeSpan(0);
                    lastDurationMatchCount = 0;
                }
            }
        }

        /// <summary>
        /// Same as playNoRepeat, except the song loops.
        /// </summary>
        public static void play(string alias)
        {
            if (loadedMusic.ContainsKey(alias))
            {
                MediaPlayer.IsRepeating = true;
                if (MediaPlayer.State != MediaState.Playing)
                {
                    MediaPlayer.Play(loadedMusic[alias]);
                    lastTimeDuration = new TimeSpan(0);
                    lastDurationMatchCount = 0;
                }
            }
        }

        public static void stop()
        {
            if (MediaPlayer.State != MediaState.Stopped)
            {
                MediaPlayer.Stop();
            }
        }

        public static void pause()
        {
            if (MediaPlayer.State == MediaState.Playing)
            {
                MediaPlayer.Pause();
            }
        }

        public static void resume()
        {
            if (MediaPlayer.State == MediaState.Paused)
            {
                MediaPlayer.Resume();
            }
        }

    }
}
