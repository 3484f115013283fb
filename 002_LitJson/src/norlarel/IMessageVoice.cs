namespace norlarel
{
    /// <summary>
    /// Contract for a voice chat backend. Most calls return an int at once, and results for rooms,
    /// upload, download and playback come later through the events below.
    /// </summary>
    public abstract class IMessageVoice
    {
        
        //加入房间
        //错误码:
        //IMessageVoice.IMessageVoiceCompleteCode.
        public delegate void JoinRoomCompleteHandler(int code, string roomName, int memberID);

        //退出房间
        //错误码:
        //IMessageVoice.IMessageVoiceCompleteCode.
        public delegate void QuitRoomCompleteHandler(int code, string roomName, int memberID);
        
        //上传文件
        //错误码:
        //IMessageVoice.IMessageVoiceCompleteCode.
        public delegate void UploadReccordFileCompleteHandler(int code, string filepath, string fileid);

        //下载
        //错误码:
        //IMessageVoice.IMessageVoiceCompleteCode.
        public delegate void DownloadRecordFileCompleteHandler(int code, string filepath, string fileid);
        //播放
        //错误码:
        //IMessageVoice.IMessageVoiceCompleteCode.
        public delegate void PlayRecordFilCompleteHandler(int code, string filepath);

        //语音转文字
        public delegate void SpeechToTextHandler(int code, string fileID, string result);

        //事件 OnJoinRoomComplete    (收到这个事件结果表示加入房间结束)
        //code 是事件的错误码 例如 IMessageVoiceCompleteCode.GV_ON_NONE
        //参数 roomName 当前要加入的房间名
        //memberID 当前成员在此房间中的ID
        public abstract event IMessageVoice.JoinRoomCompleteHandler OnJoinRoomComplete;

        //事件 OnQuitRoomComplete    (收到这个事件结果表示退出房间结束)
        //code 是事件的错误码 例如 IMessageVoiceCompleteCode.GV_ON_NONE
        //参数 roomName 当前要退出的房间名
        //memberID 当前成员在此房间中的ID
        public abstract event IMessageVoice.QuitRoomCompleteHandler OnQuitRoomComplete;
        
        //事件 OnUploadFileComplete    (收到这个事件结果表示上传本地的语音文件结束)
        //code 是事件的错误码 例如 IMessageVoiceCompleteCode.GV_ON_UPLOAD_RECORD_DONE
        //参数 filepath 要上传的文件路径
        //fileid 上传后的文件名
        public abstract event IMessageVoice.UploadReccordFileCompleteHandler OnUploadFileComplete;

        //事件 OnDownloadRecordFileComplete    (收到这个事件结果表示下载文件结束)
        //code 是事件的错误码 例如 IMessageVoiceCompleteCode.GV_ON_DOWNLOAD_RECORD_DONE
        //参数 filepath 要下载的文件路径
        //fileid 要下载的文件名
        public abstract event IMessageVoice.DownloadRecordFileCompleteHandler OnDownloadRecordFileComplete;

        //事件 OnPlayRecordFilComplete    (收到这个事件结果表示播放本地的文件结束)
        //code 是事件的错误码 例如 IMessageVoiceCompleteCode.GV_ON_PLAYFILE_DONE
        //参数 filepath 要播放的文件路径
        public abstract event IMessageVoice.PlayRecordFilCompleteHandler OnPlayRecordFilComplete;

        /// <summary>
        /// Carries the file ID and the recognised text. Its code is meant to be one of the STT
        /// values of IMessageVoiceCompleteCode.
        /// </summary>
        public abstract event IMessageVoice.SpeechToTextHandler OnSpeechToText;

        //事件错误码
        public enum IMessageVoiceCompleteCode
        {
            /// <summary>
            /// Handlers receive the code as a plain int, so compare it with a cast, for example
            /// (int)IMessageVoiceCompleteCode.GV_ON_PLAYFILE_DONE, which is 5.
            /// </summary>
            GV_ON_NONE = 0,

            GV_ON_UPLOAD_RECORD_DONE = 1,
            GV_ON_UPLOAD_RECORD_ERROR = 2,

            GV_ON_DOWNLOAD_RECORD_DONE = 3,
            GV_ON_DOWNLOAD_RECORD_ERROR = 4,

            GV_ON_PLAYFILE_DONE = 5,
            GV_ON_PLAYFILE__ERROR = 6,

            //语音识别
            GV_ON_STT_DONE = 7,
            /// <summary>
            /// Codes come in DONE/ERROR pairs: odd values are DONE and even values are ERROR. Keep
            /// the pairing if codes are added.
            /// </summary>
            GV_ON_STT_ERROR = 8,
        }

        /// <summary>
        /// Takes the backend configuration as a single string.
        /// </summary>
        public abstract int InitSDK(string jsCfg);
        
        // 加入房间
        // roomName 要加入的房间名称
        // msTimetout 加入超时的时间间隔 单位毫秒
        // 加入结果通过事件通知
        public abstract int JoinRoom(string roomName, int msTimeout);
        // 退出房间
        // roomName 要退出的房间名称
        // msTimetout 退出超时的时间间隔 单位毫秒
        // 退出结果通过事件通知
        public abstract int QuitRoom(string roomName, int msTimeout);
        
        // 打开麦克风
        public abstract int OpenMic();
        // 关闭麦克风
        public abstract int CloseMic();

        // 打开扬声器
        public abstract int OpenSpeaker();
        // 关闭扬声器
        public abstract int CloseSpeaker();
        
        // 设置最大录音时间 单位毫秒
        public abstract int SetMaxMessageLength(int msTime);
        // 开始录制语音
        // filePath 录音要保存的文件路径 这是一个本地真实路径
        public abstract int StartRecording(string filePath, bool bSpeechToText = false);
        // 停止录制语音
        public abstract int StopRecording();

        // 上传本地语音文件
        // filePath:本地真实的语音文件路径
        // mstimout 处理的超时时间 单位毫秒
        // 上传完成后通过事件返回上传结果 需要从事件返回值里获取上传之后后的文件名 FileID
        public abstract int UploadRecordedFile(string filePath, int msTimeout);
        // 下载语音文件
        // fileID:上传文件成功之后获取的文件名
        // downloadFilePath:要下载的语音文件路径 这是一个本地真实路径
        // mstimout 处理的超时时间 单位毫秒
        public abstract int DownloadRecordedFile(string fileID, string downloadFilePath, int msTimeout);
        // 播放语音文件
        // downloadFilePath 要播放的语音文件路径 播放完成之后通过事件回调
        public abstract int PlayRecordedFile(string downloadFilePath);

        /// <summary>
        /// Stops playback started by PlayRecordedFile.
        /// </summary>
        public abstract int StopPlayFile();

        /// <summary>
        /// Defaults are language 0 and a 6000 ms timeout. The fileID is the one returned by the
        /// upload event, not a local path.
        /// </summary>
        public abstract int SpeechToText(string fileID, int language = 0, int msTimeout = 6000);

        /// <summary>
        /// Turns backend logging on or off.
        /// </summary>
        public abstract int EnableLog(bool enable);

        //获取麦克风的当前音量
        public abstract int GetMicLevel();

        //获取扬声器的当前音量
        public abstract int GetSpeakerLevel();

        //设置扬声器的音量
        public abstract int SetSpeakerVolume(int vol);

        //测试麦克风
        public abstract int TestMic();

        //获取录制文件的参数
        public abstract int GetFileParam(string filepath, int[] bytes, float[] seconds);


        /// <summary>
        /// Raw command entry point. pOutput is a caller-supplied buffer.
        /// </summary>
        public abstract int invoke(uint nCmd, uint nParam1, uint nParam2, uint[] pOutput);

        /// <summary>
        /// Declared with no arguments and no result. Every backend must implement it.
        /// </summary>
        public abstract void Pool();
    }

}
