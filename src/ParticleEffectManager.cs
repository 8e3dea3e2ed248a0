/*
 * Keeps two fixed-size arrays of active particle effects, one for the game world and one for the
 * interface layer, and handles their creation, per-frame update, removal and drawing. init must
 * run first. It hands any live effects back to the shared ObjectPool, loads the images the recipes
 * use and, when enough cores exist, starts worker threads; until it has run, both creation methods
 * return without adding anything. doEffect and doUIEffect take a pooled ParticleEffect, configure
 * it from a fixed recipe for the requested type and append it under
 * ThreadLocks.particleEffectLock. update advances every effect, either inline or by waking the
 * workers and waiting for all of them, then compacts both arrays by removing finished effects.
 * draw and drawUIEffects then render the world and interface arrays in their current order.
 */
using System;
using Microsoft.Xna.Framework;
using System.Threading;
namespace Spoids
{
    /// <summary>
    /// All state is static, so the class acts as one shared manager: the arrays, counters, images
    /// and threads last for the whole process and are reused across calls to init.
    /// </summary>
    class ParticleEffectManager
    {
        /// <summary>
        /// World effects sit packed in slots 0 to particleEffectPointer - 1, and slots past that
        /// are never read. When all 2000 are in use, doEffect drops new effects instead of growing
        /// the array.
        /// </summary>
        static ParticleEffect[] particleEffects = new ParticleEffect[2000];
        /// <summary>
        /// Same packed layout for interface effects, capped at 250 by the check inside doUIEffect.
        /// </summary>
        static ParticleEffect[] uiParticleEffects = new ParticleEffect[250];
        /// <summary>
        /// Count of live world effects and the index where the next one is appended. Appends happen
        /// under particleEffectLock, and removals happen only in update, after every worker has
        /// finished its pass.
        /// </summary>
        static int particleEffectPointer = 0;
        /// <summary>
        /// Live count for uiParticleEffects, kept the same way as particleEffectPointer.
        /// </summary>
        static int uiParticleEffectPointer = 0;
        /// <summary>
        /// Seeded from the ticks of today's date cast to int, so every run started on the same day
        /// gets the same sequence. It is only read in doUIEffect, under a lock on itself, because
        /// System.Random is not safe for concurrent use.
        /// </summary>
        static Random r = new Random((int)DateTime.Today.Ticks);
        /// <summary>
        /// Set at the end of init. It gates both creation methods and stops a later init from
        /// starting a second set of worker threads.
        /// </summary>
        static bool ready = false;
        /// <summary>
        /// When true, both creation methods refuse new effects while XnaUtility.runningSlowly is
        /// set, so a slow frame does not get more particle work added to it.
        /// </summary>
        public static bool disableParticlesOnSlowdown = true;

        /// <summary>
        /// The images are looked up once and kept; init fetches only those still null, so repeated
        /// calls reuse them.
        /// </summary>
        static ImageInfo blankImage;
        static ImageInfo glowImage;
        static ImageInfo quarterCircleImage;
        static ImageInfo blurImage;
        static ImageInfo twinkleImage;
        /// <summary>
        /// Holds four variants for ASTEROID_HYPER_SPACE; doUIEffect indexes it with r.Next(4),
        /// which yields 0 to 3.
        /// </summary>
        static ImageInfo[] asteroidImages;
        /// <summary>
        /// Created by the first init that enables threading. Each thread runs updateParticlesThread
        /// with its own index.
        /// </summary>
        static Thread[] particleEffectUpdateThreads;
        /// <summary>
        /// Worker a sets entry a when it has finished its share of a frame; update waits on every
        /// entry before removing finished effects.
        /// </summary>
        static AutoResetEvent[] particleEffectWaitSignal;
        /// <summary>
        /// update sets entry a to release worker a for one pass. Because these are AutoResetEvents,
        /// each Set lets one WaitOne through and then resets on its own.
        /// </summary>
        static AutoResetEvent[] particleEffectStartSignal;
        /// <summary>
        /// One less than the core count, capped at 4: 8 cores gives 4, 3 cores gives 2 and 2 cores
        /// gives 1. Any value of 1 or below leaves threading off, so a single-core result of 0 is
        /// never used as a stride or an array size.
        /// </summary>
        static int NUM_THREADS = Math.Min(4, Environment.ProcessorCount - 1);
        /// <summary>
        /// Recomputed on every init from NUM_THREADS, which does not change, and tested by update
        /// on every frame.
        /// </summary>
        static bool useThreading;

        /// <summary>
        /// Can be called again to reset: every live effect is cleaned and returned to ObjectPool
        /// before both counters go back to 0. Image loading and thread creation only happen on
        /// calls that find them missing, while ParticleEffect.init_randoms runs on every call.
        /// </summary>
        public static void init()
        {
            for (int a = 0; a < particleEffectPointer; a++)
            {
                ParticleEffect p = particleEffects[a];
                p.clean();
                ObjectPool.returnObject(p);
            }

            for (int a = 0; a < uiParticleEffectPointer; a++)
            {
                ParticleEffect p = uiParticleEffects[a];
                p.clean();
                ObjectPool.returnObject(p);
            }
            // Zeroing the counters after the loops is what empties the arrays; the old references
            // stay in their slots but now fall outside the live range.
            particleEffectPointer = 0;
            uiParticleEffectPointer = 0;

            // Each lookup is guarded by its own null test, so one image that is still missing is
            // fetched without reloading the others.
            if (blankImage == null)
            {
                blankImage = Image.getImageInfo("blank");
            }
            if (glowImage == null)
            {
                glowImage = Image.getImageInfo("glow");
            }
            if (quarterCircleImage == null)
            {
                quarterCircleImage = Image.getImageInfo("quarterCircle");
            }
            if (blurImage == null)
            {
                blurImage = Image.getImageInfo("blurSquare");
            }
            // asteroidImages is tested as a whole, so all four variants are fetched together on
            // the first call.
            if (asteroidImages == null)
            {
                asteroidImages = new ImageInfo[4];
                asteroidImages[0] = Image.getImageInfo("asteroid1");
                asteroidImages[1] = Image.getImageInfo("asteroid2");
                asteroidImages[2] = Image.getImageInfo("asteroid3");
                asteroidImages[3] = Image.getImageInfo("asteroid4");
            }

            useThreading = false;
            if (NUM_THREADS > 1)
            {
                useThreading = true; //set to true to use threading in updates
            }
            // The !ready test stops later calls from starting another set of threads. ready
            // becomes true only at the end of the first call, so only that call can create them.
            if (useThreading && !ready)
            {
                particleEffectUpdateThreads = new Thread[NUM_THREADS];
                particleEffectWaitSignal = new AutoResetEvent[NUM_THREADS];
                particleEffectStartSignal = new AutoResetEvent[NUM_THREADS];
                for (int a = 0; a < NUM_THREADS; a++)
                {
                    particleEffectStartSignal[a] = new AutoResetEvent(false);
                    particleEffectWaitSignal[a] = new AutoResetEvent(false);
                    // Each thread receives its index a as the object argument, and
                    // updateParticlesThread unboxes it to pick its signals and its stride offset.
                    particleEffectUpdateThreads[a] = new Thread(new ParameterizedThreadStart(updateParticlesThread));
                    // Background threads do not keep the process alive, so their endless loops
                    // need no shutdown step.
                    particleEffectUpdateThreads[a].IsBackground = true;
                    particleEffectUpdateThreads[a].Start(a);
                }
            }

            // Called on every init, unlike the image and thread steps above, which are skipped
            // once done.
            ParticleEffect.init_randoms();

            // On the first call, ready stays false until the images and threads exist, so neither
            // creation method can use them half-built.
            ready = true;
        }

        //This function doEffect creates a new particle effect based on the type, positin, and maximum and minimum angles.
        public static void doEffect(ParticleEffectType effectType, Vector2 location, float minAngle, float maxAngle)
        {
            // This check runs before anything is taken from the pool, so a refused call costs
            // nothing.
            if ((disableParticlesOnSlowdown && XnaUtility.runningSlowly) || !ready)
            {
                return; //can't do particles when the game has slowed down, or it will cause an inescapable feedback lag loop
            }

            // Exactly one case below configures this pooled object. Every path then either stores
            // it in particleEffects or hands it back to ObjectPool, so no pooled object goes
            // missing.
            ParticleEffect effect = (ParticleEffect)ObjectPool.getObject(typeof(ParticleEffect));
            // Each case calls effect.init first, then adds one ParticleInfo per layer of the
            // recipe in order. The numbers are passed straight through to ParticleEffect and
            // ParticleInfo.
            switch (effectType)
            {
                //--ENEMIES--

                //SPINNER
                case (ParticleEffectType.SPINNER_EXPLOSION):
                    // Every enemy explosion passes MathHelper.TwoPi and 0 in the angle slots, so
                    // the caller's minAngle and maxAngle are ignored for these cases. All of them
                    // share these init arguments and differ only in their layers.
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(quarterCircleImage, Color.Yellow, Color.Orange, 0, 4, new Vector2(8.0f, 8.0f), 2.25f, 1.75f));
                    effect.addInfo(new ParticleInfo(quarterCircleImage, Color.HotPink, Color.HotPink, 0, 4, new Vector2(8.0f, 8.0f), 2.25f, 1.75f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Orange, Color.Orange, 0, 5, new Vector2(8.0f, 8.0f), 2.50f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Yellow, Color.White, 0, 10, new Vector2(2.0f, 8.0f), 3.25f, 2f));
                    break;
                //ROCKER
                case (ParticleEffectType.ROCKER_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(quarterCircleImage, Color.Magenta, Color.Purple, 0, 12, new Vector2(5.0f, 5.0f), 2.5f, 2f));
                    effect.addInfo(new ParticleInfo(quarterCircleImage, Color.LightBlue, Color.Blue, 0, 4, new Vector2(6.0f, 6.0f), 2.25f, 1.75f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Magenta, Color.White, 0, 10, new Vector2(2.0f, 8.0f), 3.25f, 2f));
                    break;
                //RACER
                case (ParticleEffectType.RACER_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.Orange, Color.OrangeRed, 0, 14, new Vector2(2.25f, 9f), 2.5f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.LightSkyBlue, Color.White, 0, 4, new Vector2(2.25f, 8f), 3.25f, 2f));
                    break;
                //FADER
                case (ParticleEffectType.FADER_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(quarterCircleImage, Color.LawnGreen, Color.LawnGreen, 0, 4, new Vector2(7.0f, 7.0f), 2.25f, 1.75f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Orange, 0, 6, new Vector2(2.5f, 10.0f), 2.50f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.LawnGreen, Color.White, 0, 8, new Vector2(2.5f, 8.0f), 3.25f, 2f));
                    break;
                //BRUISER
                case (ParticleEffectType.BRUISER_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(quarterCircleImage, Color.Red, Color.White, 0, 4, new Vector2(6.0f, 6.0f), 2.25f, 1.75f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Red, Color.White, 0, 8, new Vector2(2.25f, 8.0f), 2.50f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Yellow, 0, 4, new Vector2(2.0f, 7.0f), 2.25f, 1.75f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.White, Color.Yellow, 0, 1, new Vector2(7.0f, 8.0f), 2.50f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Red, Color.White, 0, 8, new Vector2(2.0f, 8.0f), 3.25f, 2f));
                    break;
                //PIP
                case (ParticleEffectType.PIP_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(quarterCircleImage, Color.Aqua, Color.SkyBlue, 0, 12, new Vector2(5.0f, 5.0f), 2.5f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Red, Color.White, 0, 4, new Vector2(2.0f, 7.0f), 3.25f, 2f));
                    break;
                //SCOUT
                case (ParticleEffectType.SCOUT_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.Aqua, Color.SkyBlue, 0, 10, new Vector2(3.0f, 12.0f), 2.5f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Yellow, Color.White, 0, 6, new Vector2(3.0f, 10f), 3.25f, 2f));
                    break;
                //INTERCEPTOR
                case (ParticleEffectType.INTERCEPTOR_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.LawnGreen, Color.LimeGreen, 0, 13, new Vector2(2.50f, 9f), 2.5f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Orange, Color.White, 0, 6, new Vector2(2.0f, 8.0f), 3.25f, 2f));
                    break;
                //JET
                case (ParticleEffectType.JET_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Aqua, 0, 8, new Vector2(2.25f, 9f), 2.5f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Yellow, Color.White, 0, 10, new Vector2(2.0f, 8.0f), 3.25f, 2f));
                    break;
                //ENFORCER - BOSS
                case (ParticleEffectType.ENFORCER_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.030f, false);
                    effect.addInfo(new ParticleInfo(quarterCircleImage, Color.Red, Color.Red, 0, 4, new Vector2(25.0f, 25.0f), 3.50f, 1.5f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Red, Color.Red, 0, 12, new Vector2(3.50f, 17f), 3.50f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.White, 0, 12, new Vector2(3.50f, 17f), 3.50f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.HotPink, Color.White, 0, 8, new Vector2(2.0f, 8.0f), 4.00f, 3f));
                    break;
                //HATCHER - BOSS
                case (ParticleEffectType.HATCHER_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.HotPink, Color.HotPink, 0, 6, new Vector2(4.0f, 14.0f), 2.75f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Blue, Color.Blue, 0, 6, new Vector2(3.0f, 10.0f), 2.75f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.HotPink, Color.HotPink, 0, 6, new Vector2(2.25f, 8.0f), 2.75f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.HotPink, Color.White, 0, 8, new Vector2(2.0f, 8.0f), 4.00f, 3f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.Orange, Color.Orange, 0, 6, new Vector2(2.25f, 8.0f), 2.75f, 2.5f));
                    break;
                //CARRIER - BOSS
                case (ParticleEffectType.CARRIER_EXPLOSION):
                    effect.init(ref location, -0.060f, 2000, MathHelper.TwoPi, 0, 0.03f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.HotPink, Color.HotPink, 0, 4, new Vector2(4.0f, 25.0f), 3.50f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.LimeGreen, Color.LimeGreen, 0, 10, new Vector2(4.0f, 15f), 3.50f, 2.5f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.HotPink, Color.White, 0, 8, new Vector2(2.0f, 8.0f), 4.00f, 3f));
                    break;

                //--ENEMY TRAILS--
                case (ParticleEffectType.CRUISER_TRAIL):
                    // Trails, shots and the cases after them pass the caller's angles on, with
                    // maxAngle in the slot where explosions put TwoPi and minAngle in the slot
                    // where they put 0.
                    effect.init(ref location, -0.042f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Aqua, Color.SkyBlue, 0, 1, new Vector2(5f, 5f), 1f, 0.5f));
                    break;
                case (ParticleEffectType.INTERCEPTOR_TRAIL):
                    effect.init(ref location, -0.042f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.LimeGreen, Color.LimeGreen, 0, 1, new Vector2(5f, 5f), 1f, 0.5f));
                    break;
                case (ParticleEffectType.CARRIER_TRAIL):
                    // CARRIER_TRAIL is the only trail with a different second argument, -0.0275
                    // instead of -0.042, and it uses a larger 9 by 9 glow.
                    effect.init(ref location, -0.0275f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, new Color(0.75f, 1f, 0f), new Color(0.75f, 1f, 0f), 0, 1, new Vector2(9f, 9f), 0.9f, 0.5f));
                    break;
                case (ParticleEffectType.JET_TRAIL):
                    effect.init(ref location, -0.042f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.Yellow, 0, 1, new Vector2(5f, 5f), 1f, 0.5f));
                    break;
                case (ParticleEffectType.RACER_TRAIL):
                    effect.init(ref location, -0.042f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.Orange, 0, 1, new Vector2(5f, 5f), 1f, 0.5f));
                    break;
                case (ParticleEffectType.CARRIER_DEPLOY):
                    effect.init(ref location, -0.042f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Aqua, Color.White, 0, 10, new Vector2(9.5f, 9.5f), 1.25f, 0.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Gray, Color.Aqua, 0, 10, new Vector2(8.0f, 8.0f), 1.25f, 0.5f));
                    break;

                //--TOWER SHOTS--
                case (ParticleEffectType.PULSE_LASER_SHOT):
                    effect.init(ref location, -0.12f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.Red, 0, 2, new Vector2(9f, 9f), 2.50f, 1.75f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Gray, Color.LimeGreen, 0, 2, new Vector2(9f, 9f), 2.50f, 1.75f));
                    break;
                case (ParticleEffectType.BURST_LAUNCHER_SHOT):
                    effect.init(ref location, -0.12f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.Red, 0, 1, new Vector2(14f, 14f), 2.25f, 1.75f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Gray, Color.WhiteSmoke, 0, 1, new Vector2(14f, 14f), 2.25f, 1.75f));
                    break;
                case (ParticleEffectType.EMP_GENERATOR_SHOT):
                    // Unlike the other tower shots, EMP_GENERATOR_SHOT passes 0 in the sixth slot
                    // instead of 0.03.
                    effect.init(ref location, -0.175f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.SkyBlue, Color.Cyan, 0, 15, new Vector2(12f, 12f), 5f, 1.25f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Cyan, Color.SkyBlue, 0, 15, new Vector2(12f, 12f), 5f, 1.25f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.LightSkyBlue, Color.Cyan, 0, 15, new Vector2(6.5f, 2f), 5f, 1.25f));
                    break;
                case (ParticleEffectType.BEAM_CANNON_SHOT):
                    effect.init(ref location, -0.15f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.LimeGreen, Color.Green, 0, 12, new Vector2(10f, 10f), 4.5f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.LightYellow, 0, 12, new Vector2(10f, 10f), 4.5f, 1.5f));
                    break;
                case (ParticleEffectType.HEAT_RAY_SHOT):
                    effect.init(ref location, -0.25f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.White, 0, 1, new Vector2(10f, 10f), 3.5f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Red, Color.Yellow, 0, 1, new Vector2(10f, 10f), 3.5f, 1.5f));
                    break;

                //--TOWER BUILDING--
                case (ParticleEffectType.TOWER_BUILD_EXPLOSION):
                    effect.init(ref location, -0.0625f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.LightSkyBlue, Color.Blue, 0, 10, new Vector2(14f, 3f), 3.75f, 2.75f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.LightSkyBlue, Color.LightSkyBlue, 0, 5, new Vector2(14f, 3f), 3.5f, 2.75f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.LightSkyBlue, Color.Blue, 0, 4, new Vector2(10f, 10f), 3.0f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.White, Color.Gray, 0, 4, new Vector2(15f, 15f), 2.5f, 1.5f));
                    break;
                case (ParticleEffectType.TOWER_SELL_EXPLOSION):
                    effect.init(ref location, -0.0625f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, new Color(1f, 0.75f, 0.75f), Color.Red, 0, 10, new Vector2(14f, 3f), 3.75f, 2.75f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(1f, 0.75f, 0.75f), new Color(1f, 0.75f, 0.75f), 0, 5, new Vector2(14f, 3f), 3.5f, 2.75f));
                    effect.addInfo(new ParticleInfo(glowImage, new Color(1f, 0.75f, 0.75f), Color.Red, 0, 4, new Vector2(10f, 10f), 3.0f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.White, Color.Gray, 0, 4, new Vector2(15f, 15f), 2.5f, 1.5f));
                    break;
                case (ParticleEffectType.EMP_GENERATOR_CHARGE):

                    // frameNumber & 15 keeps the low four bits, 0 to 15, so this value varies from
                    // 46 to 61 with the frame. On frame 37, for example, it is 5 + 46 = 51.
                    int EMPstandardLifespan = (int)((XnaUtility.frameNumber & 15) + 46);
                    // The two charge recipes are the only world effects with true in the last
                    // slot. Apart from the background recipes, they are also the only ones with a
                    // positive second argument.
                    effect.init(ref location, 0.075f, EMPstandardLifespan, maxAngle, minAngle, 0f, true);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Cyan, Color.SkyBlue, 25, 65, new Vector2(10f, 10f), 1f, 0.75f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.LightGreen, Color.Cyan, 25, 65, new Vector2(10f, 10f), 1f, 0.75f));
                    break;
                case (ParticleEffectType.BEAM_CANNON_CHARGE):
                    // Same masking as the EMP charge but with an offset of 14, giving values from
                    // 14 to 29. On frame 37 that is 5 + 14 = 19.
                    int BeamCannonStandardLifespan = (int)((XnaUtility.frameNumber & 15) + 14);
                    effect.init(ref location, 0.0725f, BeamCannonStandardLifespan, maxAngle, minAngle, 0f, true);
                    effect.addInfo(new ParticleInfo(glowImage, Color.LimeGreen, Color.LightYellow, 0, 1, new Vector2(10f, 10f), 1f, 0.75f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.LightYellow, Color.LightYellow, 0, 1, new Vector2(10f, 10f), 1f, 0.75f));
                    break;

                //--TOWER EXPLOSIONS--
                case (ParticleEffectType.PULSE_LASER_EXPLOSION):
                    effect.init(ref location, -0.275f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.LimeGreen, Color.LightGreen, 0, 2, new Vector2(6f, 2.5f), 3.10f, 2f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.LightGreen, Color.LimeGreen, 0, 1, new Vector2(10f, 10f), 2.75f, 2f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Gray, Color.WhiteSmoke, 0, 1, new Vector2(9f, 9f), 2.75f, 2f));
                    break;
                case (ParticleEffectType.BURST_BULLET_EXPLOSION):
                    effect.init(ref location, -0.325f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.LightBlue, new Color(0f, 0.8f, 1f), 0, 2, new Vector2(17f, 17f), 3.25f, 2.25f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Gray, Color.WhiteSmoke, 0, 1, new Vector2(13f, 13f), 2.75f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(1f, 0.8f, 0f), Color.Red, 0, 3, new Vector2(5.5f, 2.5f), 3.2f, 2.75f));
                    break;
                case (ParticleEffectType.HOMING_MISSILE_EXPLOSION):
                    effect.init(ref location, -0.275f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(blurImage, new Color(1f, 0.8f, 0f), Color.Red, 0, 2, new Vector2(10f, 10f), 3.20f, 2f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.Red, 0, 2, new Vector2(17f, 17f), 3.25f, 2.25f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.Red, 0, 1, new Vector2(10f, 10f), 3.25f, 2.25f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Gray, Color.WhiteSmoke, 0, 1, new Vector2(10f, 10f), 3.25f, 2.25f));
                    break;
                case (ParticleEffectType.VOLT_BOLTER_EXPLOSION):
                    effect.init(ref location, -0.275f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.LightYellow, 0, 2, new Vector2(10f, 10f), 2.75f, 1.75f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.LightYellow, Color.Yellow, 0, 1, new Vector2(5f, 5f), 2.75f, 1.75f));
                    break;
                case (ParticleEffectType.BEAM_CANNON_EXPLOSION):
                    effect.init(ref location, -0.275f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.LimeGreen, Color.LimeGreen, 0, 6, new Vector2(5f, 3f), 3f, 2f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.LimeGreen, Color.LimeGreen, 0, 6, new Vector2(12f, 12f), 3.75f, 2.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Gray, Color.WhiteSmoke, 0, 3, new Vector2(7f, 7f), 3.75f, 2.5f));
                    break;
                case (ParticleEffectType.HEAT_RAY_BULLET_EXPLOSION):
                    effect.init(ref location, -0.275f, 2000, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, new Color(1f, 0.8f, 0f), Color.Red, 0, 1, new Vector2(14f, 14f), 3.20f, 2f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Yellow, Color.Red, 0, 1, new Vector2(16f, 16f), 3.25f, 2.25f));
                    break;
                case (ParticleEffectType.EXIT_EXPLOSION):
                    effect.init(ref location, -0.0625f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.Red, Color.GhostWhite, 0, 23, new Vector2(13f, 3f), 3.75f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.Gray, Color.LightGray, 0, 23, new Vector2(12f, 12f), 3.75f, 1.5f));
                    break;

                //--BACKGROUNDS--
                case (ParticleEffectType.SLOW_STARS):
                    // Background recipes put the screen's coordinate width plus 10 in the slot
                    // that other recipes fill with 2000 or a frame-based value. They also pass 25
                    // as the fourth ParticleInfo argument, where most other layers pass 0.
                    effect.init(ref location, 0.100f, ScreenConstants.COORD_WIDTH + 10, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Gray, 25, 7, new Vector2(2f, 2f), 5f, 1.25f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(0.75f, 0.75f, 1f), Color.Gray, 25, 7, new Vector2(2f, 2f), 5f, 1.25f));
                    break;
                case (ParticleEffectType.HYPER_SPACE):
                    effect.init(ref location, 0.150f, ScreenConstants.COORD_WIDTH + 10, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Blue, 25, 2, new Vector2(10f, 2f), 3.5f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(0.7f, 0.7f, 1f), Color.Blue, 25, 1, new Vector2(10f, 2f), 3.5f, 2f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(0.7f, 0.7f, 1f), Color.Gray, 25, 1, new Vector2(2f, 2f), 5f, 1.25f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Gray, 25, 1, new Vector2(2f, 2f), 3f, 1.25f));
                    break;
                case (ParticleEffectType.HYPER_SPACE2):
                    effect.init(ref location, 0.250f, ScreenConstants.COORD_WIDTH + 10, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Blue, 25, 1, new Vector2(11f, 2f), 4f, 2.5f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(0.7f, 0.7f, 1f), Color.Blue, 25, 1, new Vector2(11f, 2f), 4f, 2.5f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(0.7f, 0.7f, 1f), Color.Gray, 25, 1, new Vector2(2f, 2f), 3.5f, 2f));
                    break;
                case (ParticleEffectType.HYPER_SPACE3):
                    effect.init(ref location, 0.350f, ScreenConstants.COORD_WIDTH + 10, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Blue, 25, 1, new Vector2(12f, 2f), 4.5f, 3f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(0.7f, 0.7f, 1f), Color.Blue, 25, 1, new Vector2(12f, 2f), 4.5f, 3f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(0.7f, 0.7f, 1f), Color.Gray, 25, 1, new Vector2(2f, 2f), 6f, 2.25f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.Gray, 25, 1, new Vector2(2f, 2f), 4f, 2.25f));
                    break;
                case (ParticleEffectType.PLATINUM_MEDAL_SHIMMER):
                    // The medal shimmer uses COORD_WIDTH - 50 and, unlike the other background
                    // cases, has a negative second argument and 0.03 in the sixth slot.
                    effect.init(ref location, -0.100f, ScreenConstants.COORD_WIDTH - 50, maxAngle, minAngle, 0.03f, false);
                    effect.addInfo(new ParticleInfo(glowImage, Color.Blue, Color.White, 25, 2, new Vector2(10f, 10f), 9.5f, 6.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.White, Color.LightBlue, 25, 2, new Vector2(10f, 10f), 9.5f, 6.5f));
                    effect.addInfo(new ParticleInfo(blurImage, new Color(0.7f, 0.7f, 1f), Color.Gray, 25, 1, new Vector2(8f, 8f), 9.0f, 6.25f));
                    effect.addInfo(new ParticleInfo(blurImage, Color.White, Color.LightBlue, 25, 1, new Vector2(6f, 6f), 9.0f, 6.25f));
                    break;
                // Any type without a case here, including the interface-only types handled by
                // doUIEffect, returns the unused effect to the pool and adds nothing.
                default:
                    ObjectPool.returnObject(effect);
                    return;
            }
            // The shared lock serialises this append with doUIEffect and any other callers. The
            // configuration above runs outside the lock because the effect is not yet in any
            // array.
            lock (ThreadLocks.particleEffectLock)
            {
                // When all 2000 slots are taken, the fully configured effect is returned to the
                // pool instead, so bursts beyond capacity are silently dropped.
                if (particleEffectPointer < particleEffects.Length)
                {
                    particleEffects[particleEffectPointer] = effect;
                    particleEffectPointer++;
                }
                else
                {
                    ObjectPool.returnObject(effect);
                }
            }
        }
        /// <summary>
        /// Interface counterpart of doEffect, writing into uiParticleEffects and covering only the
        /// timer, health, objective and asteroid types. Unlike doEffect, everything after the
        /// slowdown test, including taking from the pool and configuring, happens inside
        /// particleEffectLock.
        /// </summary>
        public static void doUIEffect(ParticleEffectType effectType, Vector2 location, float minAngle, float maxAngle)
        {
            if (disableParticlesOnSlowdown && XnaUtility.runningSlowly)
            {
                return; //can't do particles when the game has slowed down, or it will cause an inescapable feedback lag loop
            }

            ParticleEffect effect;
            int ID;
            // Readiness and the 250-slot limit are checked before an object is taken from the
            // pool, so a full array causes no pool traffic.
            lock (ThreadLocks.particleEffectLock)
            {
                if (!ready || uiParticleEffectPointer >= uiParticleEffects.Length)
                {
                    return;
                }
                effect = (ParticleEffect)ObjectPool.getObject(typeof(ParticleEffect));
                if (effectType == ParticleEffectType.TIMER_COMPLETE)
                {
                    effect.init(ref location, -0.0625f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.Yellow, new Color(1f, 1f, 0.5f), 0, 40, new Vector2(13f, 3f), 3.75f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.LightYellow, Color.Yellow, 0, 15, new Vector2(12f, 12f), 3.75f, 1.5f));
                }
                else if (effectType == ParticleEffectType.HEALTH_EXPLOSION)
                {
                    effect.init(ref location, -0.0625f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.Red, new Color(1f, 0.5f, 0.5f), 0, 20, new Vector2(10f, 2.75f), 2.85f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, new Color(1f, 0.5f, 0.5f), Color.Red, 0, 12, new Vector2(10f, 10f), 2.85f, 1.5f));
                }
                else if (effectType == ParticleEffectType.OBJECTIVE_1_COMPLETE)
                {
                    effect.init(ref location, -0.060f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.SaddleBrown, Color.SandyBrown, 0, 30, new Vector2(10f, 2.75f), 2.85f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.SandyBrown, Color.SaddleBrown, 0, 20, new Vector2(10f, 10f), 2.85f, 1.5f));
                }
                else if (effectType == ParticleEffectType.OBJECTIVE_2_COMPLETE)
                {
                    effect.init(ref location, -0.060f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.Silver, Color.White, 0, 30, new Vector2(10f, 2.75f), 2.85f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.White, Color.Silver, 0, 20, new Vector2(10f, 10f), 2.85f, 1.5f));
                }
                else if (effectType == ParticleEffectType.OBJECTIVE_3_COMPLETE)
                {
                    effect.init(ref location, -0.060f, 2000, maxAngle, minAngle, 0f, false);
                    effect.addInfo(new ParticleInfo(blurImage, Color.Gold, Color.LightGoldenrodYellow, 0, 40, new Vector2(10f, 2.75f), 2.85f, 1.5f));
                    effect.addInfo(new ParticleInfo(glowImage, Color.LightGoldenrodYellow, Color.Gold, 0, 25, new Vector2(10f, 10f), 2.85f, 1.5f));
                }
                else if (effectType == ParticleEffectType.ASTEROID_HYPER_SPACE)
                {
                    // The draw is also locked on r itself. r.Next(4) returns 0 to 3, one index per
                    // asteroid image.
                    lock (r)
                    {
                        ID = r.Next(4);
                    }
                    // This is the only recipe that uses the eight-argument form of effect.init,
                    // with true as the extra last argument.
                    effect.init(ref location, 0.450f, ScreenConstants.COORD_WIDTH - 100, maxAngle, minAngle, 0.001f, false, true);
                    // The Vector2 here comes from the chosen image's pixelWidth and pixelHeight,
                    // where every other recipe passes fixed numbers.
                    effect.addInfo(new ParticleInfo(asteroidImages[ID], new Color(1f, 1f, 1f), Color.White, 0, 1, new Vector2(asteroidImages[ID].pixelWidth, asteroidImages[ID].pixelHeight), 4.5f, 3.5f));
                }
                else
                {
                    // Any type this method does not handle sends the effect back to the pool while
                    // still holding the lock and adds nothing.
                    ObjectPool.returnObject(effect);
                    return;
                }
                // Reached only by the six matched types. The capacity test at the top of the lock
                // guarantees this slot is inside the array.
                uiParticleEffects[uiParticleEffectPointer] = effect;
                uiParticleEffectPointer++;
            }
        }

        /// <summary>
        /// Worker loop for one thread. Each pass waits for its start signal from update, updates
        /// every effect whose index equals ThreadID modulo NUM_THREADS, then signals completion.
        /// With NUM_THREADS at 3, worker 1 handles indices 1, 4, 7 and so on, so no two workers
        /// touch the same effect in a pass.
        /// </summary>
        public static void updateParticlesThread(Object threadID)
        {
            int ThreadID = (int)threadID;
            Thread.CurrentThread.Priority = ThreadPriority.AboveNormal;
            int index = 0;
            int particlePointer = 0;
            int uiparticlePointer = 0;

            while (true)
            {
                // Blocks until update sets this worker's start event, so the thread does no work
                // between frames.
                particleEffectStartSignal[ThreadID].WaitOne();

                // The counter is read once per pass, so effects appended while the pass runs wait
                // for the next frame, and the loop stays within the slots that existed when it
                // started. The arrays cannot shrink meanwhile, because update compacts them only
                // after every worker has signalled.
                particlePointer = particleEffectPointer;
                index = ThreadID;
                while (index < particlePointer)
                {
                    // Always advances by 16 and passes the worker's ThreadID as the second
                    // argument. The inline path in update passes the milliseconds it was given and
                    // 0 instead.
                    particleEffects[index].update(16, ThreadID);
                    index += NUM_THREADS;
                }

                // The interface array is read the same way, with its counter captured once and the
                // same stride.
                uiparticlePointer = uiParticleEffectPointer;
                index = ThreadID;
                while (index < uiparticlePointer)
                {
                    uiParticleEffects[index].update(16, ThreadID);
                    index += NUM_THREADS;
                }

                // Set once both arrays are done, which lets update's WaitOne for this worker
                // return.
                particleEffectWaitSignal[ThreadID].Set();

            }
        }

        /// <summary>
        /// Called once per frame with the elapsed time. It runs two phases that must stay in this
        /// order: first every effect is updated, then each one handles deletions and finished
        /// effects are removed. Removing during the first phase would shift effects under the
        /// workers' strided indices.
        /// </summary>
        public static void update(int milliseconds)
        {
            // Published before any effect is updated, so every update in this frame sees the same
            // count.
            ParticleEffect.numParticlesUsedCurrently = ObjectPool.getNumParticlesUsed();

            // Without workers, both arrays are updated in index order on the calling thread, with
            // thread index 0.
            if (!useThreading)
            {
                for (int a = 0; a < particleEffectPointer; a++)
                {
                    ParticleEffect pe = particleEffects[a];
                    pe.update(milliseconds, 0);
                }

                for (int a = 0; a < uiParticleEffectPointer; a++)
                {
                    ParticleEffect pe = uiParticleEffects[a];
                    pe.update(milliseconds, 0);
                }
            }
            else
            {
                // Releases every worker at once; each then runs its own share of both arrays in
                // parallel with the others.
                for (int a = 0; a < NUM_THREADS; a++)
                {
                    particleEffectStartSignal[a].Set();
                }

                // Waits until every worker has set its done event, so the removal pass below never
                // runs while a worker is still updating.
                for (int a = 0; a < NUM_THREADS; a++)
                {
                    particleEffectWaitSignal[a].WaitOne();
                }

            }
            // Removal uses swap-with-last: a finished effect's slot receives the last live effect,
            // the counter drops by one, and a-- makes the loop test the moved effect in the same
            // slot. With 5 live effects and slot 2 done, slot 2 gets the effect from slot 4, the
            // count becomes 4 and slot 2 is checked again. Array order is not kept, so draw order
            // can change after removals.
            for (int a = 0; a < particleEffectPointer; a++)
            {
                ParticleEffect pe = particleEffects[a];
                // Called for every live effect, finished or not, before done is tested.
                pe.handleParticleDeletions();

                if (pe.done)
                {
                    // When a is the last live slot, this copies the effect onto itself, and the
                    // smaller counter then ends the loop.
                    particleEffects[a] = particleEffects[particleEffectPointer - 1];
                    ObjectPool.returnObject(pe);
                    a--;
                    particleEffectPointer--;
                }
            }

            // Same swap-with-last removal for the interface array, with its own counter.
            for (int a = 0; a < uiParticleEffectPointer; a++)
            {
                ParticleEffect pe = uiParticleEffects[a];
                pe.handleParticleDeletions();

                if (pe.done)
                {
                    uiParticleEffects[a] = uiParticleEffects[uiParticleEffectPointer - 1];
                    ObjectPool.returnObject(pe);
                    a--;
                    uiParticleEffectPointer--;
                }
            }
        }
        /// <summary>
        /// Draws live world effects in their current array order. Interface effects are drawn
        /// separately by drawUIEffects, which lets the two layers be rendered at different points
        /// in a frame.
        /// </summary>
        public static void draw()
        {
            for (int a = 0; a < particleEffectPointer; a++)
            {
                particleEffects[a].draw();
            }
        }
        /// <summary>
        /// Draws only the interface array, in an order that can change after removals in update.
        /// </summary>
        public static void drawUIEffects()
        {
            for (int a = 0; a < uiParticleEffectPointer; a++)
            {
                uiParticleEffects[a].draw();
            }
        }
    }
}
