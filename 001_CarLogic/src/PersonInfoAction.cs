/*
 * A lazily created singleton that holds the callback delegates used to announce profile-related
 * replies. Handlers subscribe with +=, and the receiving code invokes the delegates. Init seeds
 * most of them with no-op delegates, and ClearActions reruns Init to drop every subscriber at
 * once.
 */
using System;

public class PersonInfoAction
{
    static PersonInfoAction instance;
    public static PersonInfoAction Instance
    {
        get
        {
            // Init runs right after creation, so the delegates it seeds are non-null before anyone
            // first subscribes.
            if (instance == null)
            {
                instance = new PersonInfoAction();
                instance.Init();
            }
            return PersonInfoAction.instance;
        }
    }

    public Action<int> onReceiveRenewCar;
    public Action<int> onReceiveCheckNewName;
    public Action<string> onReceiveChangeNickNameDone;
    public Action<int> onReceivePersonBasicInfo;
    public Action<int> onReceiveSexAgeCity;
    public Action<int> onReceiveSignature;
    public Action onReceiveOtherRoleBasicInfo;
    public Action onReceiveOtherLoverInfo;
    public Action onReceiveOtherRoleRealInfo;
    public Action<string> onReceivePersonCityLocation;        //当前又人切换了🌍城市
    public Action onReceiveBuffUseItem;
    public Action onReceiveUpdateGlamour;                       //魅力值更新
    public Action onReceiveUpdateMainSceneDriverInfo;         //更新主场景上的车手信息
    /// <summary>
    /// Set here rather than in Init, so ClearActions keeps its subscribers.
    /// </summary>
    public Action<int> OnLevelUpReceive = delegate(int newLevel){};           //牌位有变化
    public Action onReceiveChangeSexOk;                     //确定性别变化

    /// <summary>
    /// Assigns ten of the delegates. onReceiveOtherLoverInfo, onReceivePersonCityLocation,
    /// onReceiveBuffUseItem and onReceiveChangeSexOk stay null until a handler is added.
    /// </summary>
    private void Init()
    {
        onReceiveRenewCar = delegate(int carShopItemId) { };
        onReceiveCheckNewName = delegate(int result) { };
        onReceiveChangeNickNameDone = delegate(string newName) { };
        onReceivePersonBasicInfo = delegate(int hasRenamed) { };
        onReceiveSexAgeCity = delegate(int result) { };
        onReceiveSignature = delegate(int result) { };

        onReceiveOtherRoleBasicInfo = delegate() { };        
        onReceiveOtherRoleRealInfo = delegate() { };
        onReceiveUpdateGlamour = delegate() { };
        onReceiveUpdateMainSceneDriverInfo = delegate() { };
    }

    public void ClearActions()
    {
        Init();
    }
}
