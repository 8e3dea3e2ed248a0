/*
 * Holds an alpha and an offset Vector2 in a struct, so each copy is independent and edits to a
 * copy leave the original unchanged.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;

namespace Spoids
{
    struct RadarEnemy
    {
        public float alpha;
        public Vector2 offset;

        public RadarEnemy(float a, Vector2 o)
        {
            alpha = a;
            offset = o;
        }

    }
}
