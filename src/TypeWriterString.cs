using Microsoft.Xna.Framework;

namespace Spoids
{
    /// <summary>
    /// Text that is revealed one character at a time, as if typed, and drawn with the small glyph
    /// textures. Nothing is shown until play() is called; finish() shows everything at once.
    /// </summary>
    class TypeWriterString
    {
        /// <summary>
        /// The text as drawn, a copy of the given text with line breaks put in, so the caller's
        /// array is never written into.
        /// </summary>
        public char[] text;
        private Vector2 position;
        private int millisecondsPerCharacter;
        private Color color;
        private int charactersShown;
        private int timer;
        private bool typing;

        public TypeWriterString()
        {
            text = StringConstants.emptyCharArray;
        }

        /// <summary>
        /// When wrap is set, the last space before a line grows past lineLength characters becomes
        /// a line break. A word longer than a whole line is left unbroken.
        /// </summary>
        public void init(char[] txt, Vector2 pos, int lineLength, int msPerCharacter, bool wrap, Color c)
        {
            text = (char[])txt.Clone();
            position = pos;
            millisecondsPerCharacter = msPerCharacter;
            color = c;
            charactersShown = 0;
            timer = 0;
            typing = false;

            int lineStart = 0;
            int lastSpace = -1;
            for (int i = 0; wrap && i < text.Length; i++)
            {
                if (text[i] == '\n')
                {
                    lineStart = i + 1;
                }
                else if (text[i] == ' ')
                {
                    lastSpace = i;
                }
                // Example: with a line length of 5, "ab cd ef" breaks at the second space.
                if (i - lineStart >= lineLength && lastSpace >= lineStart)
                {
                    text[lastSpace] = '\n';
                    lineStart = lastSpace + 1;
                }
            }
        }

        /// <summary>
        /// Starts typing from the first character, also when the text was already shown.
        /// </summary>
        public void play()
        {
            charactersShown = 0;
            timer = 0;
            typing = text.Length > 0;
        }

        public void finish()
        {
            charactersShown = text.Length;
            typing = false;
        }

        /// <summary>
        /// True while nothing is being typed: before play, and once every character is shown.
        /// </summary>
        public bool isDone()
        {
            return !typing;
        }

        /// <summary>
        /// Shows one more character for every millisecondsPerCharacter that has passed. Returns
        /// true when at least one character was added this call.
        /// </summary>
        public bool update(int milliseconds)
        {
            if (!typing)
            {
                return false;
            }
            timer += milliseconds;
            int shownBefore = charactersShown;
            while (timer >= millisecondsPerCharacter && charactersShown < text.Length)
            {
                timer -= millisecondsPerCharacter;
                charactersShown++;
            }
            if (charactersShown == text.Length)
            {
                typing = false;
            }
            return charactersShown > shownBefore;
        }

        public void draw(float scale, bool levelSelect, float alpha)
        {
            if (charactersShown > 0)
            {
                StringToSmallTexture.draw(text, scale, charactersShown, levelSelect, position, color * alpha);
            }
        }
    }
}
