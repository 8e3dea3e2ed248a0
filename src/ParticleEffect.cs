/*
 * Emits particles from one location according to up to ten emitter descriptions. Each emitter
 * releases one particle per delay of elapsed milliseconds until its own total is reached. A static
 * counter shared by every effect caps how many particles are granted overall. It is changed under
 * a lock because update is called with a thread number and draws from that thread's Random.
 * Particles come from ObjectPool and are returned in handleParticleDeletions or clean.
 * init_randoms must run before any update, and init must run before addInfo.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class ParticleEffect
    {
        /// <summary>
        /// Running total of particles granted by all effects; update only raises it, and never
        /// above MAX_PARTICLES.
        /// </summary>
        public static int numParticlesUsedCurrently = 0;
        protected float speed, acceleration;
        protected float maxDist;
        protected float maxAngle, minAngle, drawAngleChangeSpeed;
        public bool done; //could just be a boolean function but using a variable for efficiency

        //currently the reverse effect just flips the angle of the start and location, presumably the particles could then be
        //updated in the reverse direction for the same effect.
        protected bool reverseEffect;
        protected bool speedScale;

        /// <summary>
        /// Fixed capacities: 100 live particles and 10 emitters per effect. particleCount and
        /// particleInfoCount mark how much of each array is filled.
        /// </summary>
        protected Particle[] particles;
        protected ParticleInfo[] particleInfo;
        static int MAX_PARTICLES = 2250;
        protected int particleInfoCount;
        protected int particleCount;
        protected int[] timers;
        protected int[] numCreated;

        /// <summary>
        /// One generator per update thread, picked by threadNum, so threads do not share a Random.
        /// </summary>
        static Random[] r = null;

        protected Vector2 location;

        public ParticleEffect()
            : base()
        {
            particles = new Particle[100];
            particleInfo = new ParticleInfo[10];
            timers = new int[10];
            numCreated = new int[10];
        }

        public static void init_randoms()
        {
            r = new Random[XnaUtility.NUM_UPDATE_THREADS];
            //call this when you reset the pool
            for (int i = 0; i < r.Length; i++)
            {
                // The i*1071 term gives each thread a different seed, even when all are created
                // within the same tick.
                r[i] = new Random((int)DateTime.Now.Ticks + i * 1071);
            }
        }

        public virtual void init(ref Vector2 loc, float accel, float maxDistance, float maxAngl, float minAngl, float drawAngleChangeSpd, bool reverse)
        {
            particleInfoCount = 0;
            particleCount = 0;
            this.location = loc;
            this.acceleration = accel;
            this.maxDist = maxDistance;
            this.maxAngle = maxAngl;
            this.minAngle = minAngl;
            this.drawAngleChangeSpeed = drawAngleChangeSpd;
            this.done = false;
            this.speedScale = false;
            this.reverseEffect = reverse;
        }

        public virtual void init(ref Vector2 loc, float accel, float maxDistance, float maxAngl, float minAngl, float drawAngleChangeSpd, bool reverse, bool speedScale)
        {
            this.init(ref loc, accel, maxDistance, maxAngl, minAngl, drawAngleChangeSpd, reverse);
            this.speedScale = speedScale;
            particleCount = 0;
            particleInfoCount = 0;
        }

        public void addInfo(ParticleInfo pI)
        {
            // Each emitter starts with a zeroed timer and creation count in the slot it fills.
            particleInfo[particleInfoCount++] = pI;
            timers[particleInfoCount - 1] = numCreated[particleInfoCount - 1] = 0;
        }

        public void clean()
        {
            for (int i = 0; i < particleCount; i++)
            {
                ObjectPool.returnObject(particles[i]);
            }
            particleCount = 0;
        }

        public virtual void draw()
        {
            for (int i = 0; i < particleCount; i++)
            {
                particles[i].draw();
            }
        }

        public virtual void update(int milliseconds, int threadNum)
        {
            if (done) return;

            bool groupCreated = false;

            for (int i = 0; i < particleInfoCount; i++)
            {
                timers[i] += milliseconds;
                ParticleInfo pI = particleInfo[i];
                // A finished emitter is removed by moving the last one into its slot; i-- makes
                // the loop revisit that slot. Emitter order is not kept.
                if (numCreated[i] >= pI.maxNumToCreate)
                {
                    particleInfo[i] = particleInfo[--particleInfoCount];
                    timers[i] = timers[particleInfoCount];
                    numCreated[i] = numCreated[particleInfoCount];
                    i--;
                    continue;
                }

                groupCreated = true;

                int numCreatedThisLoop = 0;
                int tempNumParticlesUsed = 0;
                // Converts banked time into whole emissions: with delay 50 and 130 ms banked, two
                // particles are due and 30 ms carries over.
                while (timers[i] >= pI.delay && numCreated[i] < pI.maxNumToCreate)
                {
                    timers[i] -= pI.delay;
                    numCreated[i]++;
                    numCreatedThisLoop++;
                }

                // Only the room left under the cap is granted: with 2240 in use and 20 due, the
                // total becomes 2250 and 10 are created. Refused particles are still counted in
                // numCreated, so they are dropped rather than retried.
                lock (ThreadLocks.particlesLock)
                {
                    tempNumParticlesUsed = numParticlesUsedCurrently;

                    if (numParticlesUsedCurrently < MAX_PARTICLES)
                        numParticlesUsedCurrently = Math.Min(numParticlesUsedCurrently + numCreatedThisLoop, MAX_PARTICLES);

                    numCreatedThisLoop = numParticlesUsedCurrently - tempNumParticlesUsed;
                }

                for (int j = 0; j < numCreatedThisLoop; j++)
                {
                    Particle p = (Particle)ObjectPool.getObject(typeof(Particle));
                    // Angles and speeds are drawn in thousandths: min 0 and max 1.5 give 1500
                    // steps, so angles run from 0.000 to 1.499. A zero range is raised to 1 so
                    // Next gets a positive bound.
                    int angleRange = Math.Max(1, (int)((maxAngle - minAngle) * 1000f));
                    int speedRange = Math.Max(1, (int)((pI.maxSpeed - pI.minSpeed) * 1000f));
                    float angle = ((r[threadNum].Next(angleRange) + minAngle * 1000f) * .001f), speed = ((r[threadNum].Next(speedRange) + pI.minSpeed * 1000f) * .001f);
                    if (!reverseEffect)
                        p.init(pI.image, ref location, ref pI.start, ref pI.end, ref pI.size, speed, acceleration, maxDist, angle, drawAngleChangeSpeed, reverseEffect, speedScale);
                    else
                    {
                        // A reverse effect starts the particle maxDist out along its angle and
                        // turns it by pi, so it travels back toward the location.
                        Vector2 loc = new Vector2(location.X + XnaUtility.cos(angle) * maxDist, location.Y + XnaUtility.sin(angle) * maxDist);
                        p.init(pI.image, ref loc, ref pI.start, ref pI.end, ref pI.size, speed, acceleration, maxDist, angle - (float)Math.PI, drawAngleChangeSpeed, reverseEffect, speedScale);
                    }
                    particles[particleCount++] = p;
                }
            }

            // The effect is done only when no emitter was active and no particles remain;
            // particles created in this call are still updated below.
            done = !groupCreated && particleCount == 0;

            for (int i = 0; i < particleCount; i++)
            {
                particles[i].update(milliseconds);
            }
        }

        public void handleParticleDeletions()
        {
            for (int i = 0; i < particleCount; i++)
            {
                // A dead particle goes back to the pool, the last particle fills its slot, and i--
                // checks the moved one.
                if (particles[i].dead)
                {
                    ObjectPool.returnObject(particles[i]);
                    particles[i] = particles[--particleCount];
                    i--;
                }
            }
        }

        public bool isDone()
        {
            return done;
        }
    }
}
