// SKELETON: declared for the build; to be written for real.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
    class Message
    {
        public char[] message, subject, sender, date;
        public MessageType type;
        public ImageInfo character, planet;
        public string voice;
        public bool opened;
        public Message(char[] message, char[] subject, char[] sender, MessageType type, ImageInfo character, ImageInfo planet, string voice, bool opened, char[] date) { }
    }
}
