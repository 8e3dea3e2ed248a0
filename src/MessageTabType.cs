// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    enum MessageTabType
    {
        MISSION_MESSAGES = 0,
        REPLY_MESSAGES = 1,
        GAMEINFO_MESSAGES = 2
    }
}
