/*
 * Dialog variant that shows an image centred above the text instead of a side avatar. Set copies
 * only the text, image path and tween flags. OnBuildFinish adds the image widget under the root,
 * and each UpdateUI starts loading the image before running the base setup.
 */
using UnityEngine;

/// <summary>
/// Driver licensed dialog.
/// </summary>
public class DriverLicenseDialog : CommonDialog
{
    public string texPath = null;

    private UITexture _texIcon = null;

    /// <summary>
    /// Does not call the base, so avatar, side, sound and touch keep whatever values they already
    /// hold.
    /// </summary>
    public override void Set(DialogSeqData data)
    {
        this.Content = data.Content;
        this.texPath = data.CenterTexturePath;

        this.IsPlayShowTween = data.IsPlayShowTween;
        this.IsPlayHideTween = data.IsPlayHideTween;
    }

    protected override void OnBuildFinish()
    {
        GameObject go = new GameObject();

        this._texIcon = go.AddComponent<UITexture>();
        go.transform.parent = this.bg.transform;
        // Placed 75 units above the root's centre, and created before the base setup so UpdateUI
        // can fill it.
        go.transform.localPosition = new Vector3(0, 75, 0);
        go.transform.localScale = Vector3.one;

        base.OnBuildFinish();
    }

    protected override void UpdateUI()
    {
        if (!string.IsNullOrEmpty(this.texPath))
        {
            string path = PathExtensions.Combine("ResLoadingBG", this.texPath);
            // The base setup below runs without waiting, so the text and tween start before the
            // image arrives. The widget takes the texture's own pixel size.
            AssetBundleLoader.AsyncLoadMainAsset<Texture>(path, delegate(Texture texture, object userData)
            {
                this._texIcon.mainTexture = texture;
                this._texIcon.width = texture.width;
                this._texIcon.height = texture.height;
            });
        }

        base.UpdateUI();
    }
}
