/*
 * Wraps one Java pad-info object and reads each string field through a Java getter with the same
 * name on every call, without caching.
 */
using UnityEngine;

public class PadInfo {
    private readonly AndroidJavaObject mPadInfo;
    public PadInfo(AndroidJavaObject padInfo) {
        mPadInfo = padInfo;
    }
	
	public string getExtra() {
		return mPadInfo.Call<string>("getExtra");
	}
	public string getMac() {
		return mPadInfo.Call<string>("getMac");
	}
	public string getName() {
		return mPadInfo.Call<string>("getName");
	}
	public string getType() {
		return mPadInfo.Call<string>("getType");
	}
	public string getVersion() {
		return mPadInfo.Call<string>("getVersion");
	}
}
