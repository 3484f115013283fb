/*
 * Plays a full-screen video with Handheld.PlayFullScreenMovie, on request or in Awake when
 * _PlayOnAwake is set. A play call fires the begin callback, plays _videoUrl with hidden controls
 * and fill scaling if the URL is non-empty, then fires the end callback. Both callbacks start as
 * empty lambdas and are null-checked before use, so callers may leave them unset or set them to
 * null.
 */
using System;
using UnityEngine;
using System.Collections;

public class VideoController : MonoBehaviour {

    public bool _PlayOnAwake;

    public string _videoUrl = string.Empty;

    public Color _backgroundColor = Color.black;

    private Texture _movieTexture;
    private AudioSource _audio;

    /// <summary>
    /// Starts as a no-op so Play works without any callback assigned.
    /// </summary>
    private Action _playBeginAction = () => { };
    public Action PlayBeginAction {
        get {
            return _playBeginAction;
        }
        set {
            _playBeginAction = value;
        }
    }
    private Action _playEndAction = () => { };

    public Action PlayEndAction {
        get {
            return _playEndAction;
        }
        set {
            _playEndAction = value;
        }
    }

    public string VideoUrl {
        get {
            return _videoUrl;
        }
        set {
            _videoUrl = value;
        }
    }

    public Color BackgroundColor {
        get {
            return _backgroundColor;
        }
        set {
            _backgroundColor = value;
        }
    }    

    void CallPlayBeginAction() {
        if (_playBeginAction != null) {
            _playBeginAction();
        }
    }

    void CallPlayEndAction() {
        if (_playEndAction != null) {
            _playEndAction();
        }
    }

    void Awake() {
        if (_PlayOnAwake) {
            Play();
        }
    }

    public void Play() {  
        PlayOnMobile();
    }

    void PlayOnMobile() {
        // Runs straight through in the same call, not as a coroutine.
        PlayVideoCoroutine2(_videoUrl);
    }

    void PlayVideoCoroutine2(string videoPath) {
        CallPlayBeginAction();

        // An empty or null URL skips playback, but both callbacks still fire.
        if (!string.IsNullOrEmpty(_videoUrl)) {
            Handheld.PlayFullScreenMovie(
            _videoUrl,_backgroundColor,FullScreenMovieControlMode.Hidden,FullScreenMovieScalingMode.Fill);

        }

        // Fires as soon as the playback call returns.
        CallPlayEndAction();
    }
        

    /// <summary>
    /// Coroutine form of the same steps that waits two end-of-frame points before firing the end
    /// callback.
    /// </summary>
    IEnumerator PlayVideoCoroutine(string videoPath) {
        CallPlayBeginAction();

        if (!string.IsNullOrEmpty(_videoUrl)) {
            Handheld.PlayFullScreenMovie(
            _videoUrl,_backgroundColor,FullScreenMovieControlMode.Hidden,FullScreenMovieScalingMode.Fill);

        }        

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        CallPlayEndAction();
    }

}
