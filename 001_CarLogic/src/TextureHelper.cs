/*
 * Loads an image from a local file into a Texture2D. The path is turned into a file URL for the
 * running platform and read with WWW in a coroutine on the GlobalDelegate view. The texture is
 * then handed to the callback together with the URL. The older overload also stores the texture in
 * AvatarManager under the player id, avatar and mini flag. When the view is missing, nothing loads
 * and no callback runs.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;
/// <summary>
/// 贴图处理对象
/// </summary>
public static class TextureHelper
{
    [Obsolete("这个函数吃早药丸，不要请使用参数较少的那个")]
    public static void CreateTexture(string localPath, int playerId, string avatar, bool miniPicture, Action<Texture2D, string> onLoadFinish)
    {
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            string resPath = string.Empty;
            if (!localPath.StartsWith("file://"))
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    resPath = "file://" + localPath;
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    resPath = "file://" + localPath;
                }
                else
                {
                    resPath = "file:///" + localPath;
                }
            }
            else
            {
                resPath = localPath;
            }

            D.Log("CreateTexture filePath = " + resPath);

            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(LoadFile(resPath, playerId, avatar, miniPicture, onLoadFinish));
        }
    }

    static System.Collections.IEnumerator LoadFile(string localPath, int playerId, string avatar, bool miniPicture, Action<Texture2D, string> OnLoadFinish)
    {
        WWW www = new WWW(localPath);
        yield return www;
        // On a read error the callback is never called; otherwise it receives the texture.
        if (!string.IsNullOrEmpty(www.error) && www.isDone)
        {
            D.LogError("Read AtalasNames.txt fail: " + www.error);
        }
        else
        {
            D.Log("Read Images File success: ");
            Texture2D tx = www.texture;
            // If the callback or the avatar store throws, the stack trace is logged and the
            // callback runs again with null, so it can see two calls for one load.
            try
            {
                if (OnLoadFinish != null)
                {
                    OnLoadFinish(tx, localPath);
                }

                if (tx != null)
                {
                    // Stored only after the callback has run, and only for a non-null texture.
                    AvatarManager.Instance.PutTexture(playerId, avatar, tx, miniPicture);
                }
            }
            catch (Exception e)
            {
                D.LogError(e.StackTrace);
                if (OnLoadFinish != null)
                {
                    OnLoadFinish(null, localPath);
                }
            }
        }

        // Disposed on both branches, after the callback has returned.
        www.Dispose();
    }

    /// <summary>
    /// Follows the same URL rules as the older overload, without the avatar store.
    /// </summary>
    public static void CreateTexture(string localPath, Action<Texture2D, string> onLoadFinish)
    {
        if (null != Singleton<GlobalDelegate>.Instance.View)
        {
            string resPath = string.Empty;
            if (!localPath.StartsWith("file://"))
            {
                if (Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    resPath = "file://" + localPath;
                }
                else if (Application.platform == RuntimePlatform.Android)
                {
                    resPath = "file://" + localPath;
                }
                else
                {
                    resPath = "file:///" + localPath;
                }
            }
            else
            {
                resPath = localPath;
            }

            D.Log("CreateTexture filePath = " + resPath);

            Singleton<GlobalDelegate>.Instance.View.StartCoroutine(LoadFile(resPath, onLoadFinish));
        }
    }

    static System.Collections.IEnumerator LoadFile(string localPath, Action<Texture2D, string> OnLoadFinish)
    {
        WWW www = new WWW(localPath);
        yield return www;
        if (!string.IsNullOrEmpty(www.error) && www.isDone)
        {
            D.LogError("Read AtalasNames.txt fail: " + www.error);
        }
        else
        {
            D.Log("Read Images File success: ");
            Texture2D tx = www.texture;
            // A callback that throws is called a second time with null.
            try
            {
                if (OnLoadFinish != null)
                {
                    OnLoadFinish(tx, localPath);
                }
            }
            catch (Exception e)
            {
                D.LogError(e.StackTrace);
                if (OnLoadFinish != null)
                {
                    OnLoadFinish(null, localPath);
                }
            }
        }

        www.Dispose();
    }
}
