namespace norlarel
{
    /// <summary>
    /// Hands out the voice backend of the platform; here that is the stand-in, as no native SDK is built.
    /// </summary>
    public class MessageVoiceEngine
    {
        private static MessageVoiceEngine instance;
        private IMessageVoice messageVoice = new MessageVoiceStandIn();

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
