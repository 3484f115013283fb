// Stand-in for the native voice SDK behind IMessageVoice: there is no microphone, speaker or voice
// service here, so recording, upload, download, playback and speech-to-text answer failed (-1) and
// raise no events; stopping answers done (0), as there is nothing to stop.
namespace norlarel
{
    public class MessageVoiceStandIn : IMessageVoice
    {
        const int Failed = -1;
        /// <summary>
        /// SetSpeakerVolume stores vol and GetSpeakerLevel returns it: SetSpeakerVolume(80) then
        /// GetSpeakerLevel() gives 80, and 0 before any set.
        /// </summary>
        int maxMessageLength, speakerVolume;

        /// <summary>
        /// Handlers added to these events are kept but never invoked, so a caller must take the -1
        /// return as the outcome; no completion follows.
        /// </summary>
        public override event JoinRoomCompleteHandler OnJoinRoomComplete;
        public override event QuitRoomCompleteHandler OnQuitRoomComplete;
        public override event UploadReccordFileCompleteHandler OnUploadFileComplete;
        public override event DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;
        public override event PlayRecordFilCompleteHandler OnPlayRecordFilComplete;
        public override event SpeechToTextHandler OnSpeechToText;

        /// <summary>
        /// InitSDK returns 0 whatever jsCfg holds, so set-up reports success and the refusals first
        /// show at a room, mic or file call.
        /// </summary>
        public override int InitSDK(string jsCfg) { return 0; }
        /// <summary>
        /// The msTimeout arguments are never waited on; every call returns at once.
        /// </summary>
        public override int JoinRoom(string roomName, int msTimeout) { return Failed; }
        public override int QuitRoom(string roomName, int msTimeout) { return Failed; }
        public override int OpenMic() { return Failed; }
        /// <summary>
        /// Closing reports 0 even though nothing was opened, so teardown paths see no error.
        /// </summary>
        public override int CloseMic() { return 0; }
        public override int OpenSpeaker() { return Failed; }
        public override int CloseSpeaker() { return 0; }
        public override int SetMaxMessageLength(int msTime) { maxMessageLength = msTime; return 0; }
        public override int StartRecording(string filePath, bool bSpeechToText = false) { return Failed; }
        public override int StopRecording() { return 0; }
        public override int UploadRecordedFile(string filePath, int msTimeout) { return Failed; }
        public override int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout) { return Failed; }
        public override int PlayRecordedFile(string downloadFilePath) { return Failed; }
        public override int StopPlayFile() { return 0; }
        public override int SpeechToText(string fileID, int language = 0, int msTimeout = 6000) { return Failed; }
        public override int EnableLog(bool enable) { return 0; }
        public override int GetMicLevel() { return 0; }
        public override int GetSpeakerLevel() { return speakerVolume; }
        public override int SetSpeakerVolume(int vol) { speakerVolume = vol; return 0; }
        public override int TestMic() { return Failed; }
        /// <summary>
        /// On failure GetFileParam leaves the bytes and seconds arrays as they were.
        /// </summary>
        public override int GetFileParam(string filepath, int[] bytes, float[] seconds) { return Failed; }
        /// <summary>
        /// Any command fails and nothing is written to pOutput.
        /// </summary>
        public override int invoke(uint nCmd, uint nParam1, uint nParam2, uint[] pOutput) { return Failed; }
        /// <summary>
        /// Pool has nothing to deliver, as no result is ever queued.
        /// </summary>
        public override void Pool() { }
    }
}
