/*
 * A plain record of one spawn group in a level: its path, enemy kind by name, health, count, wave
 * number, release timing and set. The constructor resolves the kind name to an enemy Type through
 * a fixed table.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;
namespace Spoids
{
    class Wave
    {
        public string path;
        public string enemyType;
        public int enemyHealth;
        public int numberOfEnemies;
        public int waveNumber;
        /// <summary>
        /// WaveDispatcher waits timeBeforeRelease milliseconds before the first enemy, then
        /// enemyReleaseTime between each later one, until numberOfEnemies are out.
        /// </summary>
        public int enemyReleaseTime;
        public int timeBeforeRelease;
        public string set;
        /// <summary>
        /// Null when enemyType matches none of the recognised names.
        /// </summary>
        public Type type;

        private List<Enemy> enemies;

        /// <summary>
        /// stringToEnemyType picks entries by position, so reordering this array changes which type
        /// each name maps to.
        /// </summary>
        private static Type[] enemyTypes = new Type[] { typeof(LittleEnemy), typeof(GroundEnemy1), typeof(GroundEnemy2), typeof(GroundEnemy3), typeof(InvisibleEnemy), typeof(GroundEnemy4),
                                        typeof(FlyingEnemy1), typeof(FlyingEnemy2), typeof(FlyingEnemy3), typeof(BossEnemy1), typeof(GroundCarrier), typeof(FlyingCarrierBoss)};

        /// <summary>
        /// Argument order is health before count, and release gap before initial delay; swapping
        /// them still compiles because all are ints.
        /// </summary>
        public Wave(string _path, string _enemyType, int _health, int _numberOfEnemies, int _waveNumber, int _enemyRleaseTime, int _timeBeforeRelease, string _Set)
        {
            path = _path;
            enemyType = _enemyType;
            enemyHealth = _health;
            numberOfEnemies = _numberOfEnemies;
            waveNumber = _waveNumber;
            enemyReleaseTime = _enemyRleaseTime;
            timeBeforeRelease = _timeBeforeRelease;
            set = _Set;
            type = stringToEnemyType(enemyType);
        }

        /// <summary>
        /// Matches are exact and case-sensitive. An unknown name yields null, and a null name
        /// throws. "BossEnemy2" resolves to the last entry, FlyingCarrierBoss, and no name maps to
        /// anything else for that entry.
        /// </summary>
        private Type stringToEnemyType(string s)
        {
            if (s.Equals("LittleEnemy")){
                return (enemyTypes[0]);
            }
            else if (s.Equals("GroundEnemy1"))
            {
                return (enemyTypes[1]);
            }
            else if (s.Equals("GroundEnemy2"))
            {
                return (enemyTypes[2]);
            }
            else if (s.Equals("GroundEnemy3"))
            {
                return (enemyTypes[3]);
            }
            else if (s.Equals("InvisibleEnemy"))
            {
                return (enemyTypes[4]);
            }
            else if (s.Equals("GroundEnemy4"))
            {
                return (enemyTypes[5]);
            }
            else if (s.Equals("FlyingEnemy1"))
            {
                return (enemyTypes[6]);
            }
            else if (s.Equals("FlyingEnemy2"))
            {
                return (enemyTypes[7]);
            }
            else if (s.Equals("FlyingEnemy3"))
            {
                return (enemyTypes[8]);
            }
            else if (s.Equals("BossEnemy1"))
            {
                return (enemyTypes[9]);
            }
            else if (s.Equals("GroundCarrier"))
            {
                return (enemyTypes[10]);
            }
            else if (s.Equals("BossEnemy2"))
            {
                return (enemyTypes[11]);
            }
            return (null);
        }
    }
}
