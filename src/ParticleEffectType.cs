namespace Spoids
{
    /// <summary>
    /// defines the different types of particle effects, so that we can differentiate in the particle effect manager
    /// The values are consecutive from 0, with enemy explosions first, then trails, tower
    /// shots, tower effects and menu effects.
    /// </summary>
    enum ParticleEffectType : int
    {
        //enemy explosions
        SPINNER_EXPLOSION = 0,
        ROCKER_EXPLOSION = 1,
        BRUISER_EXPLOSION = 2,
        FADER_EXPLOSION = 3,
        PIP_EXPLOSION = 4,
        ENFORCER_EXPLOSION = 5,
        HATCHER_EXPLOSION = 6,
        RACER_EXPLOSION = 7,
        SCOUT_EXPLOSION = 8,
        INTERCEPTOR_EXPLOSION = 9,
        JET_EXPLOSION = 10,
        CARRIER_EXPLOSION = 11,

        CRUISER_TRAIL = 12,
        INTERCEPTOR_TRAIL = 13,
        CARRIER_TRAIL = 14,
        JET_TRAIL = 15,
        RACER_TRAIL = 16,
        CARRIER_DEPLOY = 17,
        EXIT_EXPLOSION = 18,

        PULSE_LASER_SHOT = 19,
        BURST_LAUNCHER_SHOT = 20,
        EMP_GENERATOR_SHOT = 21,
        BEAM_CANNON_SHOT = 22,
        HEAT_RAY_SHOT = 23,
        HOMING_MISSILE_TRAIL = 24,

        //towers only...
        PULSE_LASER_EXPLOSION = 25,
        /// <summary>
        /// Played by BurstLauncherBullet at the point where it dies.
        /// </summary>
        BURST_BULLET_EXPLOSION = 26,
        HOMING_MISSILE_EXPLOSION = 27,
        VOLT_BOLTER_EXPLOSION = 28,
        BEAM_CANNON_EXPLOSION = 29,
        HEAT_RAY_BULLET_EXPLOSION = 30,
        TOWER_BUILD_EXPLOSION = 31,
        TOWER_SELL_EXPLOSION = 32,
        EMP_GENERATOR_CHARGE = 33,
        BEAM_CANNON_CHARGE = 34,

        HEALTH_EXPLOSION = 35,

        TIMER_COMPLETE = 36,

        OBJECTIVE_1_COMPLETE = 37,
        OBJECTIVE_2_COMPLETE = 38,
        OBJECTIVE_3_COMPLETE = 39,

        PLATINUM_MEDAL_SHIMMER = 40,
        HYPER_SPACE = 41, //soon as you win
        HYPER_SPACE2 = 42,
        HYPER_SPACE3 = 43,

        SLOW_STARS = 44,

        //additional values for enemies
        ASTEROID_HYPER_SPACE = 45,
    }
}
