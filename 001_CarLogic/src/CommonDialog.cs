/*
 * Shows a dialog box with an avatar on one side, text typed out character by character, an
 * optional voice clip, and open and close tweens, and plays queued lines through it. CommonDialog
 * loads its prefab on the first Visable = true. GetChildObjects then caches the widgets, and
 * UpdateUI wires input, sets the avatar and starts the tween, sound and typing. A click or Space
 * first completes the typing, then closes the box and invokes OnHideTweenFinish. CommonDialogSeq
 * reuses one dialog and sets that callback to its own Play, so each close shows the next queued
 * DialogSeqData until the queue is empty.
 */
#region

using CarRaceGlobal;
using System;
using System.Collections.Generic;
using UnityEngine;

#endregion

public enum TipDirection
{
    Left,
    Right,
    Center
}

public class CommonDialog
{
    /// <summary>
    /// SetAvatar falls back to this whenever AvatarPath is null or empty.
    /// </summary>
    private const string DEFAULT_AVATAR = "lina_normal";
    /// <summary>
    /// Static, so it is shared by all dialogs. PlaySound skips a clip whose path equals the last
    /// one started by any dialog, which keeps a repeated line from replaying its voice.
    /// </summary>
    private static string lastAudioPath = string.Empty;
    /// <summary>
    /// Avatar texture cache keyed by avatar name. AddAvatar raises an entry's UseNumber, SetAvatar
    /// lowers it, and ClearAvatar drops entries that reach zero.
    /// </summary>
    private Dictionary<string, AcatarData> AvatardataDic = new Dictionary<string, AcatarData>();
    public string AvatarPath = string.Empty;
    protected GameObject bg;
    private UITexture blackScreen;
    public string Content = string.Empty;
    /// <summary>
    /// Seconds between typed characters, about 30 characters per second. CharTypeEffect measures it
    /// against Time.unscaledTime, so a changed timescale does not change the typing speed.
    /// </summary>
    private float CharInterval = 1f / 30f;

    private UILabel lblLeftContent;
    private UILabel lblRightContent;
    private bool touchEnable = true;
    private UITexture texLeftAvatar;
    private UITexture texRightAvatar;
    private UIPlayTween twCurrent;
    private UIPlayTween twLeft;
    private UIPlayTween twRight;
    public TipDirection Align = TipDirection.Left;

    private UnityEngine.AudioSource audio;
    /// <summary>
    /// Count of leading Content characters currently shown while typing. CharTypeEffect advances it
    /// and FillChatEffect jumps it to the last character.
    /// </summary>
    private int offset;
    private AudioSource lastAudio;

    /// <summary>
    /// Invoked when the dialog has finished closing. CommonDialogSeq sets it to its Play, so
    /// closing advances the sequence.
    /// </summary>
    public Action OnHideTweenFinish;

    public bool IsShadowEnable = true;
    public bool IsPlayTypeTextEffect = true;
    public bool IsPlayShowTween = true;
    public bool IsPlayHideTween = true;
    /// <summary>
    /// Unscaled time at or after which CharTypeEffect may reveal the next character.
    /// </summary>
    private float nextChar;
    public string SoundPath = string.Empty;

    public bool TouchEnable
    {
        get
        {
            return this.touchEnable;
        }
        set
        {
            // Also switches the backdrop's collider, so turning touch off stops backdrop clicks
            // from reaching OnBlackScreenClick. UpdateUI reapplies the value each time the dialog
            // is shown.
            this.touchEnable = value;
            if (this.blackScreen != null && this.blackScreen.GetComponent<Collider>() != null)
            {
                this.blackScreen.GetComponent<Collider>().enabled = this.touchEnable;
            }
        }
    }

    private UITexture CurrentAvatar
    {
        get
        {
            // Left uses the left avatar widget. Right and Center both fall through to the right
            // one.
            return this.Align == TipDirection.Left ? this.texLeftAvatar : this.texRightAvatar;
        }
    }

    public GameObject BG
    {
        get
        {
            return this.bg;
        }
    }

    /// <summary>
    /// Copies one sequence entry into the public fields. The new values take effect only when a
    /// following Visable = true runs UpdateUI. Touch is re-enabled for every line.
    /// </summary>
    public virtual void Set(DialogSeqData data)
    {
        this.AvatarPath = data.AvatarPath;
        this.Align = data.Align;
        this.Content = data.Content;
        this.SoundPath = data.SoundPath;
        this.TouchEnable = true;
    }

    public virtual bool Visable
    {
        get
        {
            return GameObjectTools.GetActive(this.bg);
        }
        set
        {
            // Stops polling the Space key whenever the dialog is hidden, undoing the subscription
            // that UpdateUI adds on show.
            if (!value)
            {
                Singleton<GlobalDelegate>.Instance.View.OnUpdate -= new Action(this.OnBlackScreenClick);
            }
            if (this.bg != null)
            {
                this.bg.SetActive(value);
                // Reopening an existing box re-caches its widgets and rebuilds its contents from
                // the current fields.
                if (value)
                {
                    this.GetChildObjects();
                    this.UpdateUI();
                }
                else if (audio != null)
                {
                    Singleton<GlobalDelegate>.Instance.View.StopCallFunc(StopSound);
                    StopSound();
                    audio.Stop();
                    UnityEngine.Object.Destroy(audio.gameObject);
                }
            }
            else if (value)
            {
                // On the first showing the prefab loads asynchronously, so bg stays null until
                // this callback instantiates it. OnBuildFinish then does the same setup as a
                // reopen.
                UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("Assets/RawResources/ResUIPrefabs/Common/NewbeeDialog", delegate (GameObject bg, object o)
                {
                    this.bg = UnityEngine.Object.Instantiate<GameObject>(bg);
                    bg.transform.localScale = Vector3.one;
                    this.OnBuildFinish();
                });
            }
        }
    }

    private void NewBeeVisable(bool Active)
    {
        GameObject[] newbees = GameObject.FindGameObjectsWithTag("NewBee");
        foreach (GameObject item in newbees)
        {
            item.SetActive(Active);
        }
    }

    /// <summary>
    /// Needs bg, so call it only after the asynchronous build has finished. Resets scale and
    /// position so the box sits at the parent's origin.
    /// </summary>
    public void SetParent(Transform p)
    {
        this.bg.transform.parent = p.transform;
        this.bg.transform.localScale = Vector3.one;
        this.bg.transform.localPosition = Vector3.zero;
    }

    public void SetAnchorCamera(UICamera cam)
    {
    }

    /// <summary>
    /// Destroys the box and unhooks both per-frame handlers, resetting the typing state. After
    /// this, the next Visable = true loads the prefab anew.
    /// </summary>
    public virtual void OnRelease()
    {
        if (this == null)
        {
            return;
        }
        if (this.bg != null)
        {
            UnityEngine.Object.Destroy(this.bg);
        }
        if (audio != null)
        {
            audio.Stop();
            UnityEngine.Object.Destroy(audio.gameObject);
        }
        Singleton<GlobalDelegate>.Instance.View.OnUpdate -= new Action(this.CharTypeEffect);
        Singleton<GlobalDelegate>.Instance.View.OnUpdate -= new Action(this.OnBlackScreenClick);
        this.offset = 0;
        this.nextChar = 0f;
        this.bg = null;
        this.OnHideTweenFinish = null;
    }

    protected virtual void OnBuildFinish()
    {
        this.GetChildObjects();
        this.UpdateUI();
    }

    protected virtual void GetChildObjects()
    {
        // The prefab's UIEventCollections supplies widgets by name. The avatar textures are found
        // by path under each side's tween.
        UIEventCollections ec = this.bg.GetComponent<UIEventCollections>();
        this.blackScreen = ec.GetTargetComponent<UITexture>("BlackScreen");

        this.lblLeftContent = ec.GetTargetComponent<UILabel>("LabelLeftWords");
        this.lblRightContent = ec.GetTargetComponent<UILabel>("LabelRightWords");
        this.twLeft = ec.GetTargetComponent<UIPlayTween>("LeftTween");
        this.twRight = ec.GetTargetComponent<UIPlayTween>("RightTween");
        this.texLeftAvatar = ec.FindPath<UITexture>("RightBottomAnchor/LeftTween/RootGirl");
        this.texRightAvatar = ec.FindPath<UITexture>("RightBottomAnchor/RightTween/RootGirl");
    }

    protected virtual void UpdateUI()
    {
        if (this.bg == null)
        {
            return;
        }

        // onClick is assigned rather than added, so reopening replaces the handler instead of
        // stacking a second one.
        UIEventListener listener = UIEventListener.Get(this.blackScreen.gameObject);
        listener.onClick = new UIEventListener.VoidDelegate(this.OnBlackScreenClick);
        // Polls the Space key every frame as an alternative to clicking. The subscription is
        // removed when a close tween starts or the dialog is hidden.
        Singleton<GlobalDelegate>.Instance.View.OnUpdate += new Action(this.OnBlackScreenClick);
        this.offset = 0;
        this.nextChar = 0f;

        this.lblLeftContent.text = this.Content;
        this.lblRightContent.text = this.Content;
        this.blackScreen.GetComponent<Collider>().enabled = this.TouchEnable;
        // Dark overlay at 0.58 alpha when the shadow is on, otherwise nearly transparent at 0.1.
        // In both cases its collider still catches clicks.
        this.blackScreen.alpha = this.IsShadowEnable ? 0.58f : 0.1f;
        this.SetAvatar();

        if (this.IsPlayShowTween)
        {
            this.PlayTween();
        }
        this.PlaySound();
        this.PlayText();
    }

    /// <summary>
    /// Shows the avatar for AvatarPath on the side in use, and "none" blanks it. A name whose
    /// texture is not loaded yet, or was never added, leaves the previous texture in place.
    /// Example: a name added twice has UseNumber 2, reaches 0 after two showings, and is then
    /// evicted by ClearAvatar.
    /// </summary>
    public void SetAvatar()
    {
        if (string.IsNullOrEmpty(AvatarPath))
        {
            AvatarPath = DEFAULT_AVATAR;
        }
        if (AvatarPath.Equals("none"))
        {
            this.CurrentAvatar.mainTexture = null;
        }
        else
        {
            if (AvatardataDic.ContainsKey(AvatarPath))
            {
                CurrentAvatar.mainTexture = AvatardataDic[AvatarPath].Acatar;
                AvatardataDic[AvatarPath].UseNumber--;
                CurrentAvatar.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// Records one planned use of an avatar, loading its texture from ResLoadingBG the first time
    /// the name appears. Call it for each line before that line is shown, so SetAvatar can find the
    /// texture.
    /// </summary>
    public void AddAvatar(string AvatarPath)
    {
        if (AvatardataDic.ContainsKey(AvatarPath))
            AvatardataDic[AvatarPath].UseNumber++;
        else
        {
            string path = PathExtensions.Combine("ResLoadingBG", AvatarPath);
            AssetBundleLoader.AsyncLoadMainAsset<Texture2D>(path, delegate (Texture2D texture, object userData) {
                // If the same path is requested twice before the first load finishes, the later
                // callback counts one more use on the entry the earlier one added.
                if (AvatardataDic.ContainsKey(AvatarPath))
                {
                    AvatardataDic[AvatarPath].UseNumber++;
                    return;
                }
                AcatarData data = new AcatarData(texture);
                AvatardataDic.Add(AvatarPath, data);
            });
        }
    }

    /// <summary>
    /// Blanks both avatar widgets and evicts cached textures whose use count is zero or less. Keys
    /// are collected first because the dictionary cannot be changed while it is being enumerated.
    /// </summary>
    public void ClearAvatar()
    {
        texLeftAvatar.mainTexture = null;
        texRightAvatar.mainTexture = null;
        List<string> keys = new List<string>();
        foreach (string key in AvatardataDic.Keys)
        {
            if (AvatardataDic[key].Clear())
                keys.Add(key);
        }
        foreach (string key in keys)
        {
            AvatardataDic.Remove(key);
        }
    }

    /// <summary>
    /// Activates only the tween on the dialog's side and plays it forward to open or backward to
    /// close. For Center no case matches, so twCurrent keeps whichever tween was chosen last.
    /// </summary>
    public void PlayTween(bool forward = true)
    {
        switch (this.Align)
        {
            case TipDirection.Left:
                this.twCurrent = this.twLeft;
                this.twLeft.gameObject.SetActive(true);
                this.twRight.gameObject.SetActive(false);
                break;
            case TipDirection.Right:
                this.twCurrent = this.twRight;
                this.twLeft.gameObject.SetActive(false);
                this.twRight.gameObject.SetActive(true);
                break;
        }
        this.twCurrent.resetOnPlay = true;
        this.twCurrent.Play(forward);
    }

    /// <summary>
    /// Plays the voice line, unless sound effects are off, there is no path, or the path matches
    /// the last voice started.
    /// </summary>
    private void PlaySound()
    {
        if (!Singleton<GlobalData>.Instance.GameSettings.soundEffectOn)
        {
            return;
        }
        if (string.IsNullOrEmpty(this.SoundPath))
        {
            return;
        }
        if (!string.IsNullOrEmpty(lastAudioPath) && lastAudioPath==SoundPath)
        {
            return;
        }

        lastAudioPath = SoundPath;
        // Background music is ducked to 0.15 while the clip plays. Any restore still pending from
        // an earlier clip is cancelled and a new one is scheduled after this clip's length, so
        // full volume returns only when the latest clip ends.
        Singleton<SoundUtily>.Instance.PlayFocusTips(this.SoundPath, delegate (AudioSource audio)
        {
            Singleton<GlobalManager>.Instance.SetBgMusicVolumn(0.15f);
            Singleton<GlobalDelegate>.Instance.View.StopCallFunc(StopSound);
            if (audio != null)
            {
                Singleton<GlobalDelegate>.Instance.View.CallDelay(StopSound, audio.clip.length);
            }
        });
    }
    
    private void StopSound()
    {
        Singleton<GlobalManager>.Instance.SetBgMusicVolumn(1f);
    }
    
    private void PlayText()
    {
        if (this.IsPlayTypeTextEffect)
        {
            // Typing restarts from character zero. The handler is removed before it is added, so
            // repeated shows never register it twice on OnUpdate. The direct call reveals the
            // first character at once instead of waiting a frame.
            this.offset = 0;
            this.nextChar = 0f;
            this.CharTypeEffect();
            Singleton<GlobalDelegate>.Instance.View.OnUpdate -= new Action(this.CharTypeEffect);
            Singleton<GlobalDelegate>.Instance.View.OnUpdate += new Action(this.CharTypeEffect);
        }
        else
        {
            this.lblLeftContent.text = this.Content;
            this.lblRightContent.text = this.Content;
        }
    }

    /// <summary>
    /// Handles a backdrop click. While the text is still typing, the first click only completes it;
    /// a click after that closes the dialog.
    /// </summary>
    protected virtual void OnBlackScreenClick(GameObject target)
    {
        if (this.FillChatEffect())
        {
            if (this.IsPlayHideTween)
            {
                // When the reversed tween finishes, the box is hidden, the callback detaches
                // itself so it fires only once, and OnHideTweenFinish runs.
                this.twCurrent.onAllFinished = delegate
                {
                    this.Visable = false;
                    this.twCurrent.onAllFinished = null;
                    if (this.OnHideTweenFinish != null)
                    {
                        this.OnHideTweenFinish();
                    }
                };
                this.twCurrent.resetOnPlay = true;
                this.twCurrent.Play(false);
                // Clearing onClick keeps further clicks during the close tween from starting it
                // again.
                UIEventListener listener = UIEventListener.Get(target);
                listener.onClick = null;
            }
            else if (this.OnHideTweenFinish != null)
            {
                this.OnHideTweenFinish();
            }
        }
    }

    /// <summary>
    /// Per-frame counterpart of the click handler, run from OnUpdate and acting on a Space key
    /// press. Instead of clearing onClick, it unsubscribes itself when the close starts.
    /// </summary>
    protected virtual void OnBlackScreenClick()
    {
        if (Input.GetKeyDown(KeyCode.Space) && this.FillChatEffect())
        {
            if (this.IsPlayHideTween)
            {
                this.twCurrent.onAllFinished = delegate
                {
                    this.Visable = false;
                    this.twCurrent.onAllFinished = null;
                    if (this.OnHideTweenFinish != null)
                    {
                        this.OnHideTweenFinish();
                    }
                };
                this.twCurrent.resetOnPlay = true;
                this.twCurrent.Play(false);
                Singleton<GlobalDelegate>.Instance.View.OnUpdate -= new Action(this.OnBlackScreenClick);
            }
            else if (this.OnHideTweenFinish != null)
            {
                this.OnHideTweenFinish();
            }
        }
    }

    /// <summary>
    /// Returns true when the text is fully shown, or typing is off, or Content is empty, meaning
    /// the dialog may close. Otherwise it sets offset to the last character so the next typing step
    /// shows the rest, and returns false. Example: for a 10-character Content, offset becomes 9 and
    /// the next step computes 10 and shows all of it.
    /// </summary>
    public bool FillChatEffect()
    {
        if (!this.IsPlayTypeTextEffect)
        {
            return true;
        }
        else if (this.offset < this.Content.Length)
        {
            this.offset = this.Content.Length - 1;
            return false;
        }
        return true;
    }

    /// <summary>
    /// Runs every frame from OnUpdate. Once per CharInterval it reveals one more character, taking
    /// a color tag whole, and it unsubscribes itself once everything is shown.
    /// </summary>
    private void CharTypeEffect()
    {
        if (this.offset < this.Content.Length)
        {
            if (this.nextChar <= Time.unscaledTime)
            {
                this.offset = this.GetTextOffset(this.Content, this.offset) + 1;
                this.nextChar = Time.unscaledTime + this.CharInterval;

                this.lblLeftContent.text = this.Content.Substring(0, this.offset);
                this.lblRightContent.text = this.Content.Substring(0, this.offset);
            }
        }
        else
        {
            Singleton<GlobalDelegate>.Instance.View.OnUpdate -= new Action(this.CharTypeEffect);
        }
    }

    /// <summary>
    /// 处理带颜色标签的偏移量
    /// </summary>
    /// <param name="content">文本内容</param>
    /// <param name="offset">偏移量</param>
    /// <returns>处理后的偏移量</returns>
    private int GetTextOffset(string content, int offset)
    {
        // Given the index of the next character, returns the index of the last character of a tag
        // starting there, so the caller's +1 reveals the tag in one step. For "[ff0000]Hi[-]" at
        // offset 0, a ']' at index 7 plus a later "[-]" give 7, so "[ff0000]" appears at once. At
        // "[-]" it returns offset + 2. Any other character leaves offset unchanged.
        if (string.IsNullOrEmpty(content))
        {
            return offset;
        }

        string remaining = this.Content.Substring(offset);
        if (remaining[0] != '[')
        {
            return offset;
        }

        if (remaining.Length >= 3 && remaining.Substring(0, 3) == "[-]")
        {
            return offset + 2;
        }
        else if (remaining.Length >= 8 && remaining[7] == ']' && remaining.IndexOf("[-]") != -1)
        {
            return offset + 7;
        }

        return offset;
    }

    /// <summary>
    /// Needs bg. Sets the UIPopZ depth level on the root and reapplies it.
    /// </summary>
    public void SetPopZ(UIPopZ.Depth Level)
    {
        UIPopZ popz = bg.GetComponent<UIPopZ>();
        popz.depth = Level;
        popz.Reflash();
    }

    /// <summary>
    /// Closes at once, whatever the typing progress, through the same close path as a click on
    /// finished text.
    /// </summary>
    public void SkipDialogue(GameObject target)
    {
        if (this.IsPlayHideTween)
        {
            this.twCurrent.onAllFinished = delegate
            {
                this.Visable = false;
                this.twCurrent.onAllFinished = null;
                if (this.OnHideTweenFinish != null)
                {
                    this.OnHideTweenFinish();
                }
            };
            this.twCurrent.resetOnPlay = true;
            this.twCurrent.Play(false);
            UIEventListener listener = UIEventListener.Get(target);
            listener.onClick = null;
        }
        else if (this.OnHideTweenFinish != null)
        {
            this.OnHideTweenFinish();
        }
    }
}

/// <summary>
/// One dialog line. CommonDialog.Set reads the avatar, side, text and sound, while
/// DriverLicenseDialog.Set reads the text, centre texture and the two tween flags.
/// </summary>
public class DialogSeqData
{
    public string AvatarPath = string.Empty;
    public TipDirection Align = TipDirection.Left;
    public string Content = string.Empty;
    public string Face = string.Empty;

    public string SoundPath = string.Empty;
    // Add for DriverLicenseDialog
    public string CenterTexturePath = string.Empty;

    /// <summary>
    /// 是否播放出现的tween动画
    /// </summary>
    public bool IsPlayShowTween = true;

    /// <summary>
    /// 是否播放隐藏的tween动画
    /// </summary>
    public bool IsPlayHideTween = true;
}

public class CommonDialogSeq<T> where T : CommonDialog, new()
{
    public Action OnDialogSeqFinish;
    private T dialog = new T();
    /// <summary>
    /// Lines not yet shown. Play removes one per line.
    /// </summary>
    private readonly Queue<DialogSeqData> dialogQueue = new Queue<DialogSeqData>();

    public string[] ContextList
    {
        // Write-only. Wraps plain strings as lines with default settings and replaces the queue;
        // null is ignored.
        set
        {
            if (value == null)
            {
                return;
            }

            DialogSeqData[] dataList = new DialogSeqData[value.Length];
            for (int i = 0; i < dataList.Length; i++)
            {
                dataList[i] = new DialogSeqData();
                dataList[i].Content = value[i];
            }
            this.DataList = dataList;
        }
    }

    public DialogSeqData[] DataList
    {
        // Replaces the queue contents with the given lines in order, and null leaves the queue
        // untouched. Call Play afterwards to start.
        set
        {
            // Value is null, return directly.
            if (value == null)
            {
                return;
            }

            this.dialogQueue.Clear();
            // Enqueue dialog data in DataList.
            foreach (DialogSeqData data in value)
            {
                this.dialogQueue.Enqueue(data);
            }
        }
    }

    /// <summary>
    /// Builds and starts a story sequence. An empty list calls onFinish at once and returns null.
    /// </summary>
    public static CommonDialogSeq<CommonDialog> PlayStory(List<StoryInfo> storyInfos, Action onFinish)
    {
        // Check whether storyInfos is empty.
        if (storyInfos.Count == 0)
        {
            if (onFinish != null)
            {
                onFinish();
            }
            return null;
        }

        CommonDialogSeq<CommonDialog> dialogSeq = new CommonDialogSeq<CommonDialog>();

        // Clear the dialog queue, 
        // and then enqueue dialog data according to story info.
        dialogSeq.dialogQueue.Clear();
        foreach (StoryInfo story in storyInfos)
        {
            DialogSeqData dialog = new DialogSeqData() ;
            dialog.AvatarPath = story.AvatarName;
            dialog.Align = story.AvatarPlace;
            dialog.Content = story.Dialogue;
            dialog.SoundPath = story.SoundName;
            dialogSeq.dialogQueue.Enqueue(dialog);
            // Each line counts one use of its avatar, so the texture loads ahead of time and can
            // be freed after its last showing.
            dialogSeq.dialog.AddAvatar(story.AvatarName);
        }

        // Set OnDialogSeqFinish and start to play dialog.
        dialogSeq.OnDialogSeqFinish = onFinish;
        dialogSeq.Play();

        return dialogSeq;
    }

    /// <summary>
    /// Only the first line plays the open tween and only the last plays the close tween, so the box
    /// stays up between lines. With 3 entries, count is 2, the loop adds entry 1, and then i equals
    /// 2 so entry 2 is added as the last. With 1 entry, count is 0 and i stays 1, so only the first
    /// line is queued, without a close tween.
    /// </summary>
    public static CommonDialogSeq<DriverLicenseDialog> PlayDriverLicene(List<DriverLicenseDialogData> list, Action onFinish = null)
    {
        // Check whether list is empty.
        if(list.Count <= 0)
        {
            if(onFinish != null)
            {
                onFinish();
            }
            return null;
        }

        CommonDialogSeq<DriverLicenseDialog> dialogSeq = new CommonDialogSeq<DriverLicenseDialog>();

        dialogSeq.dialogQueue.Clear();
        // The first dialog data.
        DialogSeqData dialog = new DialogSeqData();
        dialog.Content = list[0].content;
        dialog.CenterTexturePath = list[0].path;
        dialog.IsPlayShowTween = true;
        dialog.IsPlayHideTween = false;
        dialogSeq.dialogQueue.Enqueue(dialog);
        // The middle data.
        int count = list.Count - 1;
        int i = 1;
        for (; i < count; i++ )
        {
            DriverLicenseDialogData data = list[i];
            dialog = new DialogSeqData();
            dialog.Content = data.content;
            dialog.CenterTexturePath = data.path;
            dialog.IsPlayShowTween = false;
            dialog.IsPlayHideTween = false;
            dialogSeq.dialogQueue.Enqueue(dialog);
        }
        // The last dialog data.
        if (i == count)
        {
            dialog = new DialogSeqData();
            dialog.Content = list[i].content;
            dialog.CenterTexturePath = list[i].path;
            dialog.IsPlayShowTween = false;
            dialog.IsPlayHideTween = true;
            dialogSeq.dialogQueue.Enqueue(dialog);
        }

        // Set OnDialogSeqFinish and start to play dialog.
        dialogSeq.OnDialogSeqFinish = onFinish;
        dialogSeq.Play();

        return dialogSeq;
    }

    /// <summary>
    /// Advances the sequence by showing the next line and making its close call Play again. When
    /// nothing is left, it frees unused avatars, invokes OnDialogSeqFinish and then releases; the
    /// callback runs before Release clears it.
    /// </summary>
    public void Play()
    {
        // The queue of dialog data is empty, 
        // and then call release and OnDialogSeqFinish.
        if (this.dialogQueue.Count <= 0)
        {
            dialog.ClearAvatar();
            if (this.OnDialogSeqFinish != null)
            {
                this.OnDialogSeqFinish();
            }
            this.Release();
        }
        else
        {
            // Dequeue the dialog data from queue
            // and then start to play dialog.
            DialogSeqData data = this.dialogQueue.Dequeue();
            this.dialog.Set(data);
            this.dialog.OnHideTweenFinish = Play;
            this.dialog.Visable = true;
        }
    }

    /// <summary>
    /// Clears the callback and the pending lines and destroys the dialog's scene objects. The
    /// dialog instance itself is kept for reuse.
    /// </summary>
    public void Release()
    {
        // Set OnDialogSeqFinish with NULL.
        OnDialogSeqFinish = null;
        // Clear dialogQueue.
        if (dialogQueue != null)
        {
            dialogQueue.Clear();
        }
        // Release dialog.
        if (dialog != null)
        {
            dialog.OnRelease();
        }
    }
}
