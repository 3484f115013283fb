/*
 * On start, plays the intro video when GlobalConfig.IsPlayVideo is set, and goes to the
 * character-creation scene when the video ends, or at once if the flag is off. VideoFinish clears
 * the flag, so later loads of this scene skip the video.
 */
using UnityEngine;
using CarRaceGlobal;

/// <summary>
/// 游戏片首，播放视频脚本
/// </summary>
public class UIGameIntroduce : UIBehaviour
{
    private bool isPlayingVedio;
    void Start()
    {
        // Child mesh renderers are scaled to zero so they do not show.
        MeshRenderer[] tempMR = GetComponentsInChildren<MeshRenderer>();
        if (tempMR != null)
        {
            for (int i = 0; i < tempMR.Length; i++)
            {
                tempMR[i].gameObject.transform.localScale = Vector3.zero;
            }
        }

        if (GlobalConfig.IsPlayVideo)
        {
            PlayVideo();
            isPlayingVedio = true;
        }
        else { VideoFinish(); }
    }

    /// <summary>
    /// 播放视频的开始
    /// </summary>
    private void PlayVideo()
    {
        VideoController con = GetComponentInChildren<VideoController>();
        if (null != con)
        {
            // A downloaded asset bundle URL is used when one exists; otherwise the path gets an
            // "Android/" prefix.
            if (DownloadAssetUtil.HasAssetsBundle(con._videoUrl, true))
            {
                con._videoUrl = DownloadAssetUtil.TryGetAssetsBundleUrl(con._videoUrl, true);
            }
            else
            {
                con._videoUrl = "Android/" + con._videoUrl;
            }
            D.Log(string.Format("UIGameIntroduce videoUrl={0}", con._videoUrl));
            // VideoFinish is set as the end callback before Play starts.
            con.PlayEndAction = VideoFinish;
            con.Play();
        }
    }

    private void VideoFinish()
    {
        GlobalConfig.IsPlayVideo = false;
        isPlayingVedio = false;
        Singleton<SceneManager>.Instance.SetScene(SceneId.CreateCharactor);
    }

    void OnApplicationPause(bool isPause)
    {
    }

}
