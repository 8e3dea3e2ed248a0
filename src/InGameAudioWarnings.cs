/*
 * Plays a spoken warning shortly before a wave of a notable enemy type. When the dispatcher's wave
 * number changes, update scans the wave list for the wave two past the last seen number and queues
 * the cue for its type. It plays that cue once timeUntilNextWave drops to 5 or less.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Audio;

namespace Spoids
{
    class InGameAudioWarnings
    {
        WaveDispatcher waveDispatcher;
        List<Wave> waveInfo;
        int currentWave;
        int alertToPlayNext;

        /// <summary>
        /// Indexed by the *_ALERT constants below, so their order must match this array.
        /// </summary>
        string[] alertCues = new string[4] {"fadersAlerts", "zoomersAlert", "carrierAlert", "flyersApproaching"}; 

        const int FADER_ALERT = 0;
        const int ZOOMER_ALERT = 1;
        const int CARRIER_ALERT = 2;
        const int FLYER_ALERT = 3;


        public InGameAudioWarnings(WaveDispatcher w)
        {
            waveDispatcher = w;
            waveInfo = waveDispatcher.waveInformationList();
            currentWave = 0;
            alertToPlayNext = -1;
        }

        public void update(int milliseconds)
        {
            // While a cue is queued, wave changes aren't examined and currentWave stays put. They
            // are picked up on the first update after the cue plays.
            if (alertToPlayNext > -1)
            {
                if (waveDispatcher.timeUntilNextWave() <= 5)
                {
                    XACTAudio.playCue(alertCues[alertToPlayNext]);
                    alertToPlayNext = -1;
                }
            }
            else if (currentWave != waveDispatcher.getCurrentWaveNumber())//conditional is for corner cases
            {
                //find soonest next differing enemy type, then alert on the next wave
                foreach (Wave w in waveInfo)
                {
                    // Uses the old currentWave: a change from 3 to 4 looks up wave 5, wrapped by
                    // maxWave. Only the first matching listed type is queued; unlisted types leave
                    // nothing queued.
                    if (w.waveNumber == (currentWave + 2) % waveDispatcher.maxWave)
                    {
                        if (w.type == typeof(GroundEnemy3))
                        {
                            alertToPlayNext = ZOOMER_ALERT;
                            break;
                        }
                        else if (w.type == typeof(InvisibleEnemy))
                        {
                            alertToPlayNext = FADER_ALERT;
                            break;
                        }
                        else if (w.type == typeof(FlyingCarrierBoss))
                        {
                            alertToPlayNext = CARRIER_ALERT;
                            break;
                        }
                        else if (w.type == typeof(FlyingEnemy1) ||
                            w.type == typeof(FlyingEnemy2) ||
                            w.type == typeof(FlyingEnemy3))
                        {
                            alertToPlayNext = FLYER_ALERT;
                            break;
                        }
                    }
                }
                currentWave = waveDispatcher.getCurrentWaveNumber();
            }
        }

        /// <summary>
        /// Returns to the constructor state and keeps the wave list.
        /// </summary>
        public void reset()
        {
            currentWave = 0;
            alertToPlayNext = -1;
        }
    }
}
