/*
 * Shows how many pieces of a car the player holds against the number needed to assemble it, and
 * sends the assemble request or opens the get-path tips for the piece. InitUI must run first,
 * because it stores the car and piece ids that OnCompound and OnGetPathSpall use; both stay -1
 * until then.
 */
using UnityEngine;
using CarLogic;

public class CarCompoundCtrl : MonoBehaviour
{
    public TextureTemplateViewCtrl texCtrl;
    public UIProgressBar proBarSpall;
    public UISprite spriteMask;
    public UILabel labelName, labelCount;

    private int carId = -1;
    private int spallId = -1;
    public bool IsShowGetPath = true;

    public void InitUI(CarVO carVO)
    {
        if (!carVO.isCompound)
        {
            D.LogError("this car can not compound ! carId = " + carVO.car_id);
            return;
        }

        carId = carVO.car_id;
        labelName.text = carVO.CarName;
        spallId = carVO.GetSpallId();
        int need = carVO.GetUnlockPieceNeed();
        int bag = carVO.GetBagSpallCount();
        // The owned count is wrapped in colour markup, e.g. 3 held of 10 needed gives
        // "[60D92B]3[-]/10".
        string text = "[60D92B]" + bag + "[-]/" + need;
        labelCount.text = text;

        // A need of zero fills the bar instead of dividing by zero.
        if (need == 0)
        {
            D.LogError("car compound spall count is 0 !! carId = " + carId);
            proBarSpall.value = 1;
        }
        else
        { 
            proBarSpall.value = (float)bag / need;
        }
        // True while more pieces are still needed, e.g. need 10 and bag 3 shows the mask; bag 10
        // hides it.
        bool enough = need > bag ? true : false;

        spriteMask.gameObject.SetActive(enough);
        texCtrl.SetTextureById(spallId);
        gameObject.SetActive(true);
        D.Log("================== carName = " + carVO.CarName);
        D.Log("================== carId = " + carId);
        D.Log("================== spallId = " + spallId);
    }

    public void OnCompound()
    {
        CarSend.RequestCarUnlock(carId);
    }

    public void OnGetPathSpall()
    {
        if (IsShowGetPath)
        {
            Singleton<ItemGetPathTips>.Instance.ShowView(null,spallId);
        }
    }
}
