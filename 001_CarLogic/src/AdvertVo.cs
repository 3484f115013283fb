/*
 * Holds one advert entry read from JSON and gets its image from the HTTP download cache. ParseJson
 * reads each field by key and trims the page URL. LoadTexture sets mainTexture only when the cache
 * already holds the image.
 */
using UnityEngine;
using System;
using LitJson;

public class AdvertVo
{
    public string Title;
    public string ImageUrl;
    public string Text;
    public int[] Pages;
    public string PageUrl;
    public int jumpType;
    public string md5;
    public int ShowBtn;
    /// <summary>
    /// UIAdvertWindow sets this once the advert has been shown. Show skips adverts with this flag,
    /// and ClearState clears it.
    /// </summary>
    public bool IsPoped;
    public Texture2D mainTexture;

    public static AdvertVo ParseJson(JsonData json)
    {
        int[] pages = null;
        string pageUrl = JsonDataEx.Get<string>(json, "page");
        int jumpType = JsonDataEx.Get<int>(json, "jumpType");
        var ret = new AdvertVo()
        {
           Title = JsonDataEx.Get<string>(json, "title"),
           ImageUrl = JsonDataEx.Get<string>(json, "image"),
           Text = JsonDataEx.Get<string>(json, "text"),
           md5 =JsonDataEx.Get<string>(json, "md5"),
           ShowBtn =JsonDataEx.Get<int>(json, "show_btn"),
        };

        ret.PageUrl = pageUrl.Trim();
        ret.jumpType = jumpType;
        return ret;   
    }

    /// <summary>
    /// done is invoked synchronously in every case, including a cache miss, so callers check
    /// mainTexture for null to detect that no image was found.
    /// </summary>
    public void LoadTexture(Action done, bool forceRetry =true)
    {
        var cache = global::HttpDownloadCaches.Data.Get(ImageUrl, false);
        mainTexture = null;
        if (cache != null)
        {
            mainTexture = cache.res as Texture2D;
        }
        done.Invoke();
    }
}
