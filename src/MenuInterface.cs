/*
 * Base class for an on-screen interface that carries an active flag. Subclasses override init,
 * update, draw and handleInput, none of which do anything here, and only the parameterless init
 * clears active.
 */
using Spoids;
using Microsoft.Xna.Framework;

namespace Spoids
{
    class MenuInterface
    {
        public bool active;

        public MenuInterface()
        {
        }

        public virtual void init()
        {
            active = false;
        }

        public virtual void init(Vector2 pos)
        {
        }

        public virtual void update(int milliseconds)
        {
        }

        public virtual void draw(float alpha)
        {
        }

        public virtual void handleInput()
        {
        }

        public bool isActive()
        {
            return active;
        }

        public virtual void setActive(bool stat)
        {
            this.active = stat;
        }
    }
}
