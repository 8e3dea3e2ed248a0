namespace Spoids
{
    /// <summary>
    /// One inbox entry, built by MessageServer from the message text and the save data. The text
    /// arrays are shared with MessageServer and must not be written into. opened is written back
    /// when the player reads the message.
    /// </summary>
    class Message
    {
        public char[] message;
        public char[] subject;
        public char[] sender;
        public char[] date;
        public MessageType type;
        public ImageInfo character;
        public ImageInfo planet;
        /// <summary>
        /// The Music alias of the spoken message.
        /// </summary>
        public string voice;
        public bool opened;

        public Message(char[] message, char[] subject, char[] sender, MessageType type, ImageInfo character, ImageInfo planet, string voice, bool opened, char[] date)
        {
            this.message = message;
            this.subject = subject;
            this.sender = sender;
            this.type = type;
            this.character = character;
            this.planet = planet;
            this.voice = voice;
            this.opened = opened;
            this.date = date;
        }
    }
}
