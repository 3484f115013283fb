namespace norlarel
{
    // Callback codes of a finished voice operation; they are the DONE values of IMessageVoice.IMessageVoiceCompleteCode.
    public enum Const
    {
        CALLBACK_UPLOAD_COMPLETE = 1,
        CALLBACK_DOWNLOAD_COMPLETE = 3,
        CALLBACK_PLAYBACK_COMPLET = 5,
        CALLBACK_SPEECH_COMPLETE = 7,
    }
}
