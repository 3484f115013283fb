/*
 * Shows one photo's like count, capped at "9999+" above 9999, and keeps it current through the
 * shared like event, matched by slot key.
 */
using UnityEngine;

public class UIBigPhotoLibraryItem : MonoBehaviour
{
	//UI 管理
    private int index;
    public UILabel LikesCount;

	public UIBigPhotoLibraryItem()
	{

	}

    public void SetInfo(int index,int count)
    {
        this.index = index;
        LikesCount.text = count > 9999 ? "9999+" : count.ToString();
        // Unsubscribing first keeps one handler per item however often SetInfo runs; OnDestroy
        // removes it.
        RefitAction.Instance.onReceiveBigPhotoLibraryItemInfos -= UpdateInfo;
        RefitAction.Instance.onReceiveBigPhotoLibraryItemInfos += UpdateInfo;
    }

    public void UpdateInfo(int index, int count)
    {
        if (gameObject == null || transform == null)
        {
            return;
        }
        if (this.index == index)
        {
            LikesCount.text = count > 9999 ? "9999+" : count.ToString();
        }
    }

    private void OnDestroy()
    {
        RefitAction.Instance.onReceiveBigPhotoLibraryItemInfos -= UpdateInfo;
    }
}
