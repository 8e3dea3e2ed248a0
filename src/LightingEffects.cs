/*
 * Holds shared static lighting values: a light position at (640, 360, 50), a light power of 1 and
 * an ambient level of 0.1 per channel.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;


namespace Spoids
{
    class LightingEffects
    {
        public static Vector3 lightPosition = new Vector3(640, 360, 50);
        public static float lightPower = 1;
        public static Vector3 ambientPower = new Vector3(.1f, .1f, .1f);

        public LightingEffects() { }
    }
}
