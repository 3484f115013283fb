/*
 * One flippable reward card: its labels start hidden, FlopFront fills them and the reward texture
 * and tweens the card face up, and the labels appear only when the tween ends. The side checks
 * read the card's current y rotation.
 */
using UnityEngine;

public class PVPGambleCard : MonoBehaviour
{
    public UILabel lbPlayerName;
    public MeshRenderer texReward;
    public UILabel lbRewardName;
    public UILabel lbRewardCount;
    public TweenRotation twFlop;

    /// <summary>
    /// Face up is 0 degrees around y, face down is 180.
    /// </summary>
    Vector3 front = Vector3.zero;
    Vector3 back = new Vector3(0, 180, 0);

    void Awake()
    {
        lbPlayerName.gameObject.SetActive(false);
        lbRewardName.gameObject.SetActive(false);
        lbRewardCount.gameObject.SetActive(false);
    }

    public void FlopFront(string playerName, Texture texReward, string rewardName, int rewardCount)
    {
        lbPlayerName.text = playerName;
        lbRewardName.text = rewardName;
        lbRewardCount.text = "[FFD955]" + rewardCount + "[-]";

        this.texReward.material.mainTexture = texReward;

        // Starting from the current rotation lets a flip begin from wherever the card is, even
        // mid-turn.
        twFlop.from = transform.localEulerAngles;
        twFlop.to = front;
        twFlop.SetOnFinished(delegate
        {
            if (lbPlayerName != null)
                lbPlayerName.gameObject.SetActive(true);
            if (lbRewardName != null)
                lbRewardName.gameObject.SetActive(true);
            if (lbRewardCount != null)
                lbRewardCount.gameObject.SetActive(true);
        });
        twFlop.ResetToBeginning();
        twFlop.Play(true);
    }

    public void FLopBack()
    {
        twFlop.from = transform.localEulerAngles;
        twFlop.to = back;
        twFlop.ResetToBeginning();
        twFlop.Play(true);
    }

    public bool IsFrontSide()
    {
        // Within 2 degrees counts as that side, comparing the raw 0–360 value: y 1.5 reads as
        // front, 181 as back.
        return Mathf.Abs(transform.localEulerAngles.y - front.y) < 2f;
    }

    public bool IsBackSide()
    {
        return Mathf.Abs(transform.localEulerAngles.y - back.y) < 2f;
    }
}
