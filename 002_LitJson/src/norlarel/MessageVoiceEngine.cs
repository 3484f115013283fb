namespace norlarel
{
    /// <summary>
    /// Hands out the voice backend of the platform. No native backend is built here, so none is given.
    /// </summary>
    public class MessageVoiceEngine
    {
        private static MessageVoiceEngine instance;
        private IMessageVoice messageVoice;

        public static MessageVoiceEngine getinstance()
        {
            if (instance == null)
            {
                instance = new MessageVoiceEngine();
            }
            return instance;
        }

        public IMessageVoice GetMessageVoice()
        {
            return messageVoice;
        }
    }
}
