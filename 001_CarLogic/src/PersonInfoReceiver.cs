/*
 * Routes incoming packets to PersonReceiveData or BackPackModel, which do the field parsing. It
 * covers personal info (main 10), backpack (66), renewal (61), buffs (28) and box opening (87).
 * Process returns false only when the main protocol is none of these. A known main protocol with
 * an unknown sub is still reported as handled.
 */
using System.Collections.Generic;
using NetModule;
using CarRaceGlobal;

using UnityEngine;


public class PersonInfoReceiver : IModuleReceive
{
    private const int PersonalInformate_MAIN = 10;
    private const int PROTOCAL_PERSONINFO_SUB = 45;
    private const int PROTOCAL_PERSON_DATA_CHANGE = 63;
    private const int PROTOCAL_PERSON_DATA_SIGNATURE = 65;
    private const int PROTOCAL_CHECK_NICK = 71;
    private const int PROTOCAL_OTHER_PERSONINFO = 83;
    private const int PROTOCAL_PERSON_REALINFO = 87;
    private const int PROTOCAL_PERSON_REALINFO_EXTRA = 97;

    private const int BackPackMainId = 66;
    private const int ResponsePersonBackPackList = 2;
    private const int ResponsePersonBackPackUpdate = 4;
    private const int ResponsePersonBackPackUseItem = 11;
    private const int ResponsePersonBackPackEquip = 12;
    private const int UPDATE_INVENTORY = 18;
    private const int ResponsePersonBackPackResolve = 30;

    private const int RenewalMainProtocol = 61;
    private const int RenewalResponseSub = 4;

    private const int BuffMainProtocol = 28;
    private const int BuffResponseSub = 2;

    private const int ReceiveTreasureBowl_MAIN = 87;
    private const int ResponseOpenBox = 22;

	#region IModuleReceive implementation

	public bool Process (NetPacket pack)
	{
		int main = pack.protocolMain;
		int sub = pack.protocolSub;
		// Under main 10 the sub checks are separate ifs rather than an else-if chain. Because the
		// constants all differ, at most one handler runs per packet.
		if (PersonalInformate_MAIN == main) {
            if (PROTOCAL_PERSONINFO_SUB == sub)//个人资料查询
			{
				PersonReceiveData.Instance.ResponsePersonBasicInfo(pack);
			}
            if (PROTOCAL_CHECK_NICK == sub)//昵称查询 
            {
                PersonReceiveData.Instance.ResponseCheckNickName(pack);
            }
            if (PROTOCAL_PERSON_DATA_CHANGE == sub)  //修改性别年龄城市
            {
                PersonReceiveData.Instance.ResponseChangeSexAgeCity(pack);
            }
            if (PROTOCAL_PERSON_DATA_SIGNATURE == sub)//个性签名
            {
                PersonReceiveData.Instance.ResponseChangeSignature(pack);
            }
            if (PROTOCAL_OTHER_PERSONINFO == sub)//其他玩家的个人资料
            {
                PersonReceiveData.Instance.ResponseOtherRoleBasicInfo(pack);
            }
            if (PROTOCAL_PERSON_REALINFO == sub)//玩家实名认证信息
            {
                PersonReceiveData.Instance.ResponseOtherRoleRealInfo(pack);
            }
            // Sub 97 goes to the same handler as sub 87.
            if (PROTOCAL_PERSON_REALINFO_EXTRA == sub)
            {
                PersonReceiveData.Instance.ResponseOtherRoleRealInfo(pack);
            }
		}
        else if (BackPackMainId == main)
        {
            if (ResponsePersonBackPackList == sub)
            {
                BackPackModel.Instance.ResponsePersonBagLists(pack);
            }
            else if (ResponsePersonBackPackUpdate == sub)
            {
                BackPackModel.Instance.ResponsePersonBagUpdate(pack);
            }
            else if (ResponsePersonBackPackEquip == sub)
            {
                BackPackModel.Instance.ResponseEquip(pack);
            }
            else if (ResponsePersonBackPackResolve == sub)
            {
                BackPackModel.Instance.ResponseResolve(pack);
            }
            else if (ResponsePersonBackPackUseItem == sub)
            {
                BackPackModel.Instance.ResponseUseItem(pack);
            }
            else if (UPDATE_INVENTORY == sub)
            {
                // inventoryType is cast directly to int, so a missing or non-int value throws.
                // itemList is converted with as, so a value of another type reaches
                // UpdateBackPackByType as null.
                int inventorType = (int)pack.GetField("inventoryType");
                object itemListObj = pack.GetField("itemList");
                List<NetPacket> itemList = itemListObj as List<NetPacket>;
                BackPackModel.Instance.UpdateBackPackByType(itemList, inventorType, true);
            }
        }
        else if (RenewalMainProtocol == main)
        {
            // Main 61 sub 4 is also handled by GarageReceive, which reads shopItemId and calls
            // RefitAction.onReceiveRenewal.
            if (RenewalResponseSub == sub)
            {
                PersonReceiveData.Instance.ResponseRenewCar(pack);
            }
        } 
        else if (BuffMainProtocol == main)
        {
            if (BuffResponseSub == sub)
            {
                PersonReceiveData.Instance.ResponseBuffUseItem(pack);
            }
        }
        else if (ReceiveTreasureBowl_MAIN == main)
        {
            if (ResponseOpenBox == sub)
            {
                // Box-draw results on main 87 go to the backpack model rather than to
                // PersonReceiveData.
                BackPackModel.Instance.ResponseBoxDrawItem(pack);
            }
        }
        else
        {
            // Reached for every main protocol other than 10, 66, 61, 28 and 87.
            return false;
        }

		return true;
	}

    /// <summary>
    /// 清除所有action
    /// </summary>
    public void ClearAllAction()
    {
        // Clears only the actions registered on PersonReceiveData.
        PersonReceiveData.Instance.ClearActions();
    }
	#endregion
}
