/*
 * Sets up a board camera view around one tower and overlays that tower's kill count. init runs the
 * base setup first, then records the tower and a fixed 400 by 400 focus offset. draw returns early
 * when either the camera alpha or the caller's alpha is zero or below; otherwise it draws the base
 * view and then the label and count.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Spoids
{
    //Version of board cam for showing the camera panning from board to mvp
    class MvpCam : BoardCam
    {
        private Tower turretFocusingOn;

        //Do custom init with turret given
        public void init(float left, float right, float bottom, float top, RenderTarget2D rt, Tower t)
        {
            init(left, right, bottom, top, rt);
            turretFocusingOn = t;
            //So we never quite focus on the turret, just for interest value
            offsetForFocus = new Vector2(400f, 400f);
        }

        public override void update (int milliseconds)
        {
            base.update(milliseconds);
        }

        public override void draw(float externalAlpha)
        {
            if (camAlpha <= 0f || externalAlpha <= 0f)
            {
                return;
            }

            base.draw(externalAlpha);

            if (turretFocusingOn != null)
            {
                // Each label and number is drawn twice, a black copy a couple of units off behind
                // the white one, both faded by the camera alpha and the caller's alpha. A null
                // tower gets only the base view.
                Image.draw("killsWord", new Vector2(leftOfViewport + 3f, bottomOfViewport + 26f), new Vector2(52f, 27.3f), Color.Black * camAlpha * externalAlpha);
                Image.draw("killsWord", new Vector2(leftOfViewport + 1f, bottomOfViewport + 28f), new Vector2(52f, 27.3f), Color.White * camAlpha * externalAlpha);

                IntToTexture.draw((uint)turretFocusingOn.getKills(), new Vector2(leftOfViewport + 2 + 50, bottomOfViewport - 2 + 26), 1f, false, Color.Black * camAlpha * externalAlpha);
                IntToTexture.draw((uint)turretFocusingOn.getKills(), new Vector2(leftOfViewport + 50, bottomOfViewport + 26), 1f, false, Color.White * camAlpha * externalAlpha);
            }
        }
    }
}
