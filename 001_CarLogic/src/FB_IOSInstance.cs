/*
 * Thin bridge that forwards Facebook actions on iOS to the SDK protocol base class. Each method
 * returns silently when isExistInterface reports no native interface. Otherwise it calls
 * extraInterfaceAccess with a command name and a JSON string of its arguments, or an empty string
 * when there are none.
 */
using UnityEngine;

public class FB_IOSInstance : bellera.WYDSDKprotocol
{
    /// <summary>
    /// The SDK name is passed through with an empty extra argument.
    /// </summary>
    public override void initPlugin(string sSDKName)
    {
        InterfaceAccessInitPlugin(sSDKName, string.Empty);
    }

    public void _iosFBLogin()
    {
        if (!this.isExistInterface())
        {
            return;
        }

        this.extraInterfaceAccess("FBLogin", string.Empty);
    }

    public void _iosFBInvite(string urlAppLink, string urlPreviewImage)
    {
        if (!this.isExistInterface())
        {
            return;
        }

        // Builds an object with both links as string fields, serialized as the payload.
        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json.Add("urlAppLink", new SimpleJSON.JSONData(urlAppLink));
        json.Add("urlPreviewImage", new SimpleJSON.JSONData(urlPreviewImage));

        this.extraInterfaceAccess("FBInvite", json.ToString());
    }

    public void _iosFBShare(string imgPath)
    {
        if (!this.isExistInterface())
        {
            return;
        }

        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json.Add("imgPath", new SimpleJSON.JSONData(imgPath));

        this.extraInterfaceAccess("FBShare", json.ToString());
    }

    public void _iosFBLike(string urlLikeId)
    {
        if (!this.isExistInterface())
        {
            return;
        }

        SimpleJSON.JSONClass json = new SimpleJSON.JSONClass();
        json.Add("urlLikeId", new SimpleJSON.JSONData(urlLikeId));

        this.extraInterfaceAccess("FBLike", json.ToString());
    }

    public void _iosFBGetFriendsList()
    {
        if (!this.isExistInterface())
        {
            return;
        }

        this.extraInterfaceAccess("FBGetFriendsList", string.Empty);
    } 
}
