/*
 * Drives the hold-to-talk voice chat UI. Pressing starts a recording into a timestamped cache
 * file, mutes background music and starts a once-per-second countdown, while Update drains a
 * cyclic mask over ten seconds. Dragging out cancels; releasing, or the countdown running out,
 * sends. Sending stops recording, checks the length, uploads through VoiceManager, can turn the
 * speech into text, and hands the built message to the press caller's callback. Playback downloads
 * a missing file first, then plays it. chatVoiceData is the single current item: recording and
 * playback replace it, and each stop notifies it before clearing it.
 */
using UnityEngine;
using System;


public class ChatVoiceViewCtrl : MonoBehaviour
{
	/// <summary>
	/// Seconds left in the countdown; the initial 11 only feeds Awake, and each press resets it to
	/// defaultTime.
	/// </summary>
	private int countDownTime = 11;
	/// <summary>
	/// Length of the mask animation in ms, fixed once in Awake as (11 - 1) * 1000 = 10000 and not
	/// updated when countDownTime is reset.
	/// </summary>
	private float totalMilliSec;

	//================ 
	//
	//   params
	//
	//=================

	private int netTime = 10000;  // ms
	private int defaultTime = 12;
	
	private TimeSpan startSpan;  // 开始计时相对年的time span
	
	public GameObject gObjSpeakingView;  // 按住说话弹出框
	public GameObject gObjCancelView;  // 按住取消音频弹出框
	public UILabel labelCountDown;  // 文本标签
	public UISprite spriteMaskCyclic;  // 使用条形的mast来实现倒计时动画，当然也可以单独制作一张图
	
	private ChatVoiceData chatVoiceData;  // 语音数据数组
	private string fileNameTemp = string.Empty; // 录制语音缓存文件名
	private string lastFileId = string.Empty;  // 上次录制音频的id
	
	private bool isStartVoice = false;
	private bool isCancelVoice = false;
	/// <summary>
	/// The item most recently asked to play, kept across an asynchronous download so PlayVoiceDelay
	/// can pick it up.
	/// </summary>
	private ChatVoiceData _voiceData;// 播放过程添加
	/// <summary>
	/// True from a successful PlayRecord until a stop; ResumeVolume checks it so music stays muted
	/// while a clip plays.
	/// </summary>
	private bool isPlaying = false;// 播放过程添加

	// Use this for initialization
	private void Awake ()
	{
		totalMilliSec = (countDownTime - 1) * 1000f;
	}

	private void OnDisable()
	{
		// In the editor the native voice engine is not used, so nothing is torn down.
		if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
		{
			return;
		}

		int rtCodeStopRecord = VoiceManager.Instance.StopRecord();
        if (rtCodeStopRecord != 0)
		{
			D.LogError("== chat voice disable == stop record has error");
		}
		// Passing true schedules the delayed volume resume rather than restoring music at once.
		OnStopPlayVoice(true);  // cancel invole  delay resumeVolume
		
		isStartVoice = false;
		isCancelVoice = false;

        gObjSpeakingView.SetActive(false);
        gObjCancelView.SetActive(false);
	}
	
	// Update is called once per frame
	private void Update ()
	{

		// Example: 2.5 s after the press, tick is 2500, mask is 0.25 and fillAmount is 0.75; at 10
		// s the fill reaches 0.
		if (isStartVoice) {
			TimeSpan span = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
			var tick = (float)((span - startSpan).TotalMilliseconds);

            var mask = tick / (float)totalMilliSec;

            spriteMaskCyclic.fillAmount = (1 - mask);
        }
	}
	
	
	private void OnApplicationFocus(bool isFocus)
	{
        // 如果焦点丢失  则取消所有录音和放音
        if (!isFocus)
		{
            // Everything is torn down without the delayed resume, so the current item only gets
            // its stop notification and the engine is told to stop both playback and recording.
            isPlaying = false;

			if (chatVoiceData != null)
			{
				if (chatVoiceData.handleStopPlay != null)
				{
					chatVoiceData.handleStopPlay(chatVoiceData.fileId);
				}
				chatVoiceData = null;
			}

			isStartVoice = false;
			isCancelVoice = false;  // 如果处于取消状态 准备开始录音，就取消取消状态

			if (IsInvoking("SpeakingCountDown"))
			{
				CancelInvoke("SpeakingCountDown");
			}
			
			gObjSpeakingView.SetActive(false);
			gObjCancelView.SetActive(false);

			// STOP 整个对话框的播放
			int rtCodeStopPlay = VoiceManager.Instance.StopPlayRecord();
            int rtCodeStopRecord = VoiceManager.Instance.StopRecord();
		}
	}

	/// <summary>
	/// 按住说话触发的回调
    /// --按住说话
	/// </summary>
	public void OnBtnVoicePress(Action<string> sendVoice)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
		D.Log("chat voice == OnBtnVoicePress");
		
		// Taken as UTC ticks so Update can measure elapsed milliseconds against it.
		startSpan = TimeSpan.FromTicks(DateTime.UtcNow.Ticks);
		countDownTime = defaultTime;  // 过程中修改
		
		isStartVoice = true;
		isCancelVoice = false;
		
		gObjSpeakingView.SetActive(true);

		// Fires at once and then every second, so the first tick already moves 12 to 11.
		InvokeRepeating("SpeakingCountDown", 0, 1);


		//生成未使用的fileName
		String tempName = DateTime.UtcNow.ToFileTimeUtc() + ".data";
		fileNameTemp = VoiceManager.GetVoiceFileCachePath(tempName);

        // False means no delayed resume is scheduled, since the recording about to start mutes
        // music anyway.
        OnStopPlayVoice(false);  // STOP 整个对话框的播放

		int rtCode = VoiceManager.Instance.StartRecord(fileNameTemp);
		// A failed start restores music; isStartVoice stays true, so the countdown and release
		// logic still run.
		if (rtCode != 0)
		{
			Singleton<GlobalManager>.Instance.ResumeBgMusicVolume();
			D.LogError("== chat voide == startRecord get error, rtCode = " + rtCode);
		}
		else
		{
			SetBgMusicVolume(0);

			// A fresh item that only carries the send callback and the recorded file path; it
			// replaces any playback item.
			chatVoiceData = new ChatVoiceData();
			chatVoiceData.handleSendVoiceMsg = sendVoice;
			chatVoiceData.fileFullPath = fileNameTemp;
		}
	}
	
	/// <summary>
	/// 按键拖拽到外面触发的回调
    /// --取消录音
	/// </summary>
	public void OnBtnVoiceDragOut()
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }

		// Only acts during an active recording; isStartVoice stays true so the later release takes
		// the cancel branch.
		if (isStartVoice)
		{

			D.Log("chat voice == OnBtnVoiceDragOut");
			isCancelVoice = true;

			gObjSpeakingView.SetActive(false);
			gObjCancelView.SetActive(true);

			// 移出按键  停止倒计时
			if (IsInvoking("SpeakingCountDown"))
			{
				CancelInvoke("SpeakingCountDown");
			}
			
			Singleton<GlobalManager>.Instance.ResumeBgMusicVolume();

			int rtCode = VoiceManager.Instance.StopRecord();
			if (rtCode != 0)
			{
				D.LogError("== chat voide == StopRecord get error, rtCode = " + rtCode);
			}
		}

	}
	
	/// <summary>
	/// 按键抬起 触发的回调
    /// --发送录音
    /// --结束按住说话
	/// </summary>
	public void OnBtnVoiceRelease()
	{
		D.Log("chat voice == OnBtnVoiceRelease");
		
		// Three cases: cancelled recording (just hide the cancel view), active recording (send),
		// or no recording (only clear the flag).
		if (isStartVoice && isCancelVoice)
        {
            D.Log("chat voice == cancel voice");
                
            isCancelVoice = false;

            gObjCancelView.SetActive(false);
		}
		else if (isStartVoice)
		{
			SendVoice();
		}
		
		isStartVoice = false;
	}
	
	/// <summary>
	/// 倒数计时 图标 animation
    /// --单位 秒
	/// </summary>
	private void SpeakingCountDown()
	{
		D.Log("chat voice == count time = " + countDownTime);
		
		// With countDownTime 12, the ticks at 0..10 s show 11..1, and the tick at 11 s reaches 0
		// and forces a send.
		countDownTime--;
		
		// 强制结束
		if (countDownTime <= 0)
		{
			D.Log("chat voice == SpeakingCountDown is force over");
			
			SendVoice();
		}
		else
		{
			labelCountDown.text = string.Format(Singleton<UIText>.Instance.GetTextValue("Count_Down"), countDownTime.ToString());
		}
	}
	
	private void SpeakingOver()
	{
		D.Log("chat voice == SpeakingOver");
		gObjSpeakingView.SetActive(false);
		gObjCancelView.SetActive(false);
		
		isStartVoice = false;
		isCancelVoice = false;

		if (IsInvoking("SpeakingCountDown"))
		{
			CancelInvoke("SpeakingCountDown");
		}
	}
	
	
	private bool IsEnoughTime()
	{
		// Worked example: after a press, the ticks at 0, 1, 2 and 3 s leave countDownTime at 8,
		// giving 12 - 2 - 8 = 2, enough; releasing at 2.9 s leaves 9, giving 1, too short. A
		// forced send at 0 gives 10.
		int subTime = defaultTime - 2 - countDownTime;
		D.Log("====== still time = " + subTime);
		return subTime >= 2;
	}
	
	/// <summary>
	///发送录音文件  关连到 SpeakingOver
	/// </summary>
	private void SendVoice()
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }

        D.Log("chat voice == sendVoice: " + fileNameTemp + "\ttime = " + netTime.ToString());
		Singleton<GlobalManager>.Instance.ResumeBgMusicVolume();
		
		// Resets the UI and flags before the engine stop, so Update and the countdown end even if
		// stopping fails.
		SpeakingOver();
		
		int rtCodeStopRecord = VoiceManager.Instance.StopRecord();
		if (rtCodeStopRecord != 0)
		{
			D.LogError("== chat voice == stop record has error");
		}

		// A recording under about three seconds is dropped here: the item is cleared, so nothing
		// is uploaded.
		if (!IsEnoughTime())
		{
			Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("Length_greater_than_2"), 2f, ToastMark.correct);
			chatVoiceData = null;
			return;
		}


		// 10000 * 2 / 1000 gives a 20 s spinner, while the upload gets a 30000 ms timeout.
		ShowLoading(netTime * 2 / 1000);

		// Flow on success: read file info, optionally convert speech to text, then acSendChatVoice
		// builds and delivers the message; each failure path dismisses the spinner.
		int rtCode = VoiceManager.Instance.UploadFile(fileNameTemp, netTime*3, (code, filePath, fileId) =>
		{
			if (code == (int)norlarel.Const.CALLBACK_UPLOAD_COMPLETE)
			{
				D.Log("== chat voice == upload success. fileId = " + fileId);

				int fileSize = 0;
                int lengthSec = 0;
                int rtCodeFileInfo = VoiceManager.Instance.GetFileInfo(filePath, ref fileSize, ref lengthSec);
				if(rtCodeFileInfo != 0)
				{
					Loading.DismissSimple();
					D.LogError("== chat voice == getfileInfo has error, filePath = " + filePath);
				}
				else
				{
					// lastFileId is only written here and is not read anywhere in this class.
					lastFileId = fileId;
					
					String strVoicePreText = string.Empty;
					string strVoiceToText = string.Empty;
					
					// Shared by every path after upload, so the message is sent whether
					// speech-to-text is off, fails to start or finishes. It reads strVoiceToText
					// when it runs, so it picks up text set by the speech callback.
					Action acSendChatVoice =  () =>
                    {
                        // The reported length is capped at 10 s; GetFileInfo already rounds up, so
                        // 3.2 s arrives as 4.
                        lengthSec = lengthSec > 10 ? 10 : lengthSec;

                        string voiceMsg = ChatHelpfulUtil.AddVoiceMsg(strVoicePreText, lengthSec, fileId, strVoiceToText);

                        D.Log("== chat voice == voiceMsg = " + voiceMsg);

                        // Caching the id-to-path pair lets the sender replay the clip without a
                        // download.
                        VoiceManager.AddRecordFile(fileId, filePath);

                        Loading.DismissSimple();
                        // If chatVoiceData was cleared in the meantime, such as by focus loss or a
                        // playback, the message is built but not delivered.
                        if (chatVoiceData != null && chatVoiceData.handleSendVoiceMsg != null)
                        {
                            chatVoiceData.handleSendVoiceMsg(voiceMsg);
                        }
					};
					
					
					if (GlobalConfig.IsOpenVoiceToSpeech) {
                        
						int rtCodeWordsToSpeech = VoiceManager.Instance.SpeechToText(fileId, 0, netTime, (codeT, fileIdT, result) =>
						{
							if (codeT != (int)norlarel.Const.CALLBACK_SPEECH_COMPLETE) {
								D.LogError("== chat voice == SpeechToText has error, fileIdT = " + fileIdT);
								D.LogError("== chat voice == 语音转文字返回 失败");
							}
							else {

								// The recognised text is filtered through DeleteIllegal before it
								// goes into the message.
								strVoiceToText = result;
								strVoiceToText = Singleton<GlobalManager>.Instance.DeleteIllegal(strVoiceToText);
							}

							acSendChatVoice();

						});
                        
                        // A non-zero code means the request never started and no callback will
                        // come, so the message is sent without text.
                        if (rtCodeWordsToSpeech != 0) {
							D.LogError("== chat voice == speechToTex has error : code = " + rtCodeWordsToSpeech);

							D.LogError("== chat voice == 调用转文字接口失败： rtCode = " + rtCodeWordsToSpeech);

							acSendChatVoice();
						}
					}
					else {
						acSendChatVoice();
					}
				}
			}
			else
			{
				Toast.MakeText("网络不稳定，发送语音失败", 2f, ToastMark.correct);
				Loading.DismissSimple();
			}
		});

		// A non-zero return means the upload never started, so the spinner is closed here instead
		// of in the callback.
		if (rtCode != 0)
		{
			Loading.DismissSimple();
			Toast.MakeText("网络不稳定，发送语音超时", 2f, ToastMark.correct);
			D.LogError("== chat voide == upload get error, rtCode = " + rtCode);
		}
	}


	private void ShowLoading (float time)
	{
		Loading.ShowSimple(time, false, null);
	}
	
	/// <summary>
	///  检查VIP 和 等级限制
	/// </summary>
	/// <returns><c>true</c>, if voice can be sent, <c>false</c> otherwise.</returns>
	public bool CanSendVoice()
	{
		bool canSend = false;
		// Either the player level or the VIP level reaching its threshold is enough.
		if (Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Level >= GlobalConfig.playerLevelOfChatVoice ||
		    Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.VipLevel >= GlobalConfig.vipLevelOfChatVoice)
		{
			canSend = true;
		}

		return canSend;
	}


	// 语音转文字开关
	public void OnPlayVoiceTest()
	{
		// Flips the global speech-to-text switch used by SendVoice and mirrors it on the test
		// checkbox sprite.
		GlobalConfig.IsOpenVoiceToSpeech =  !GlobalConfig.IsOpenVoiceToSpeech;
		transform.Find("MainView/Test/SpriteSelect").gameObject.SetActive(GlobalConfig.IsOpenVoiceToSpeech);
	}

	//播放下载音频延迟
	private void PlayVoiceDelay()
	{
		// The previously current item is told it stopped before the new one takes its place.
		if (chatVoiceData != null)
		{
			if (chatVoiceData.handleStopPlay != null)
			{
				chatVoiceData.handleStopPlay(chatVoiceData.fileId);
			}
			chatVoiceData = null;
		}

		// The indexer throws if fileId is not cached; both callers reach this only after the id is
		// known to be in voiceFileDic.
		string filePath = VoiceManager.voiceFileDic[_voiceData .fileId];
		_voiceData.fileFullPath = filePath;
		
		
		chatVoiceData = null;
		chatVoiceData = _voiceData;
		
		PlayRecordFile(filePath);
	}
	
	/// <summary>
	/// 播放音频，可以播本地的，也可以播网络的
    /// --存储该播放文件的id
    /// --查找音频文件是否存在
	/// </summary>
	/// <param name="voiceData">Voice data.</param>
	public void OnPlayVoiceMessage(ChatVoiceData voiceData)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
		D.Log("== chat voice == playVoice fileId = " + voiceData.fileId);

		//下载之前存储数据用于播放回调.......
		_voiceData = voiceData;


		//如果本地文件存在则直接播放
        if (VoiceManager.voiceFileDic.ContainsKey(voiceData.fileId))
		{
			PlayVoiceDelay();
			return;
		}

		string tempName = DateTime.UtcNow.ToFileTimeUtc() + ".data";
		string filePath2 = VoiceManager.GetVoiceFileCachePath(tempName);
		
		D.Log("== chat voice == playVoice: filePath = " + filePath2);
		
		//信息加载Loading
		ShowLoading(netTime * 2 / 1000 + 2);

		int rtCode = VoiceManager.Instance.DownLoadFile(voiceData.fileId, filePath2, netTime, (code, filePath, fileId) =>
		{
			if (code == (int)norlarel.Const.CALLBACK_DOWNLOAD_COMPLETE)
			{
				D.Log("== chat voice == DownLoadFile success. fileId = " + fileId);


                VoiceManager.AddRecordFile(fileId, filePath);

                
				// Plays only if the returned id matches this request's id; the file is cached
				// either way.
				if (fileId == voiceData.fileId)
				{
					PlayVoiceDelay ();
				}
			}
			else
			{
				Toast.MakeText("网络不稳定，下载语音消息失败", 2f, ToastMark.correct);
			}
			
			Loading.DismissSimple();
		});
		
		if (rtCode != 0)
		{
			Loading.DismissSimple();
            
			Toast.MakeText("网络不稳定，下载语音消息超时", 2f, ToastMark.correct);
			D.LogError("== chat voide == DownLoadFile get error, rtCode = " + rtCode);
		}
	}
	
	
	/// <summary>
	/// 播放音频  link to PlayRecord
	/// </summary>
	/// <param name="fileFullPath">文件路径</param>
	private void PlayRecordFile(string fileFullPath)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
		// The callback checks the finished path against the current item, so a clip that was
		// replaced does not fire the new item's finish handler.
		int rtCodePlay = VoiceManager.Instance.PlayRecord(fileFullPath, (codePlay, filePathPlay) =>
		{
			D.Log("== chat voice == play record finish, filePath = " + filePathPlay);

			// Music stays muted if a recording has started while the clip was playing.
			if (!isStartVoice)  // 当录音结束后，开始播放音乐
			{
				Singleton<GlobalManager>.Instance.ResumeBgMusicVolume();
			}
			if (chatVoiceData != null)
			{
				if (fileFullPath == chatVoiceData.fileFullPath )
				{
					chatVoiceData.handlePlayFinish();
					chatVoiceData = null;
	                
					Singleton<GlobalManager>.Instance.ResumeBgMusicVolume();
				}
				else
				{
					D.LogError("== handle == 可以忽略 播放结束后发现当前 chatvoice 不一样了，不执行回调");
				}
			}
			else
			{
				D.LogError("== handle play finish == this.chatVoiceData is null");
			}
			
		});
		
		if (rtCodePlay != 0)
		{
			Singleton<GlobalManager>.Instance.ResumeBgMusicVolume();
			D.LogError("== chat voide == PlayRecord get error, rtCode = " + rtCodePlay);
		}
		else
		{
            // Music is muted only after the engine accepts the play, and the item's start handler
            // can then show its playing state.
            isPlaying = true;
            
			SetBgMusicVolume(0);

			if (chatVoiceData != null)
			{
				if (chatVoiceData.handleStartPlay != null)
				{
					chatVoiceData.handleStartPlay(chatVoiceData.fileId);
				}
				else
				{
					D.LogError("== handle == handle StartPlay is null");
				}
			}
			else
			{
				D.LogError("== handle start play == this.chatVoiceData is null");
			}
		}
	}


	private void ResumeVolume()
	{
		// Runs delayed from OnStopPlayVoice and restores music only if neither playback nor
		// recording has started during the delay.
		if (!isPlaying && !isStartVoice)
		{
			Singleton<GlobalManager>.Instance.ResumeBgMusicVolume();
		}
	}
	
	
	/// <summary>
	/// 停止播放音频
    /// --显示该播放条目 终止状态
	/// </summary>
	public void OnStopPlayVoice(bool isFromOut = true)
	{
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
        {
            return;
        }
        
        isPlaying = false;
		
		// With no current item only the engine stop runs, and no delayed resume is scheduled.
		if (chatVoiceData != null)
		{
			if (chatVoiceData.handleStopPlay != null)
			{
				chatVoiceData.handleStopPlay(chatVoiceData.fileId);
			}
			else
			{
				D.LogError("== handle == handle StopPlay is null");
			}
			chatVoiceData = null;

			if (isFromOut)
			{
				// 延时 0.3s 回复声音    延时期间 先停止其他协程
				Singleton<GlobalDelegate>.Instance.View.StopCallFunc(ResumeVolume);
				Singleton<GlobalDelegate>.Instance.View.CallDelay(ResumeVolume, 0.3f);
			}
		}

		int rtCodeStopPlay = VoiceManager.Instance.StopPlayRecord();
		if (rtCodeStopPlay == 0)
		{
			D.Log("== chat voide == OnStopPlayVoice success");
		}
		else
		{
			D.LogError("== chat voide == OnStopPlayVoice has error");
		}
	}
	
	private void SetBgMusicVolume(float v)
	{
		Singleton<GlobalManager>.Instance.SetBgMusicVolumn(v);
	}
}

/// <summary>
/// Per-clip state and the UI callbacks the controller fires as a recording is sent or a clip
/// starts, finishes or stops.
/// </summary>
public class ChatVoiceData
{
	public string fileId = string.Empty;
	public string fileFullPath = string.Empty;
	
	public Action<string> handleSendVoiceMsg;  // 发送录音 string 可以不用， 赋值初始化用于测试
	public Action<bool> handleDownloadFinish;  // 下载结束  string 可以不用， 赋值初始化用于测试
	public Action handlePlayFinish;  // 播放录音完成，None

	public Action<string> handleStartPlay;  // 开始播放该录音
	public Action<string> handleStopPlay;  // 停止播放该录音
}
