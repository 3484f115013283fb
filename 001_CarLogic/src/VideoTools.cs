/*
 * Plays the logo video through a given VideoController and later tears it down. mVideo keeps the
 * last controller so StopLogVideo can destroy its object, along with any object named
 * PlayLogoVideo.
 */
using System;
using UnityEngine;


public class VideoTools
{
    public const string C_VIDEOLOG_NAME = "PlayLogoVideo";
    public static VideoController mVideo = null;
    public static void PlayLogoVideo(string path, VideoController video, Action cb = null)
    {
        mVideo = video;
        mVideo.BackgroundColor = Color.black;
        mVideo.VideoUrl = path;
        // Replaces any earlier end callback; a null cb is allowed.
        mVideo.PlayEndAction = () =>
        {
            if (cb != null) cb();
        };
        mVideo.Play();
    }

    public static void StopLogVideo()
    {
        if(mVideo!=null)
            UnityEngine.Object.Destroy(mVideo.gameObject);

        GameObject go = GameObject.Find(C_VIDEOLOG_NAME);
        if (go != null)
            UnityEngine.Object.Destroy(go);
    }
}
