/*
 * Lazily created singleton that holds the expiring-items list between the network receiver and the
 * ExpireView window. The receiver fills ids, tempDictionary, count and sendTime. SetData then
 * sorts ids in place, using the per-id entries, the item templates and the shop data.
 * SetExpireViewPlaneScripts either creates the window once from an asynchronously loaded prefab or
 * pushes fresh data into the existing one. It hands over the same list and dictionary objects, not
 * copies. RemoveId and close act on the open window after a card is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExpireViewData 
{
    private static ExpireViewData _instance = null;
    public static ExpireViewData Instance { 
    get {
        if (_instance == null) {
            _instance = new ExpireViewData();
        }
        return _instance;
    }
    }

    /// <summary>
    /// Keyed by item template id. Every id in ids must have an entry here before SetData sorts.
    /// </summary>
    public Dictionary<int,ExpireViewItemInfo> tempDictionary=new Dictionary<int,ExpireViewItemInfo>();
    public List<int> ids = new List<int>();
    public int count;
    /// <summary>
    /// While this is true, SetExpireViewPlaneScripts does nothing. The receiver resets it to false
    /// on each new list.
    /// </summary>
    public bool CloseView;
    /// <summary>
    /// Server time from the list response. Each item's leftTimes is added to it to get the item's
    /// expiry moment.
    /// </summary>
    public int sendTime;
   public ExpireView ExpireViewPlaneScripts;
   /// <summary>
   /// Both callbacks start as empty delegates, so they can be invoked without a null check.
   /// </summary>
   public System.Action<bool> RequestCallBack = delegate(bool b) { };
   public System.Action<bool> OnClose = delegate(bool b) { };
   public void SetData()
   {
       // Sort order: states ascending, then SortByType, then leftTimes ascending (soonest first),
       // then item id ascending as the final tiebreak.
       ids.Sort(delegate(int Ida, int Idb)
       {
           if (tempDictionary[Ida].states != tempDictionary[Idb].states)
           {
               return tempDictionary[Ida].states < tempDictionary[Idb].states ? -1 : 1;
           }

           int ri = SortByType(Ida, Idb);
           if (ri != 0)
           {
               return ri;
           }

           if (tempDictionary[Ida].leftTimes != tempDictionary[Idb].leftTimes)
           {
               return tempDictionary[Ida].leftTimes < tempDictionary[Idb].leftTimes ? -1 : 1;
           }

           // Ids are unique dictionary keys, so only an id compared with itself reaches 0 here.
           if (tempDictionary[Ida].itemIds == tempDictionary[Idb].itemIds)
           {
               return 0;
           }
           return tempDictionary[Ida].itemIds < tempDictionary[Idb].itemIds ? -1 : 1;
       });
   }

   /// <summary>
   /// Returns a negative value when Ida sorts first. Items group by main type ascending. Cars then
   /// compare by quality and then level; other items compare by shop glamour and then sub type
   /// priority.
   /// </summary>
   private int SortByType(int Ida, int Idb)
   {
       ItemTemplateInfo ida = ItemTemplateConfig.GetInstance().m_Defines[Ida];
       ItemTemplateInfo idb = ItemTemplateConfig.GetInstance().m_Defines[Idb];

       if (ida.m_mainItemType != idb.m_mainItemType)
       {
           return ida.m_mainItemType < idb.m_mainItemType ? -1 : 1;
       }

       if (ida.m_mainItemType == 1)
       {
           CarVO ca = new CarVO(Ida);
           CarVO cb = new CarVO(Idb);
           // Higher comes first: quality 5 against quality 3 returns -1, so the quality 5 car is
           // placed earlier.
           if (ca.carInfo.m_carQuality != cb.carInfo.m_carQuality)
           {
               return ca.carInfo.m_carQuality < cb.carInfo.m_carQuality ? 1 : -1;
           }

           if (ca.carLevel != cb.carLevel)
           {
               return ca.carLevel < cb.carLevel ? 1 : -1;
           }

           return 0;
       }

       // Non-car items take their glamour and sub type from the shop entry for the template id,
       // not from the template itself.
       MallItemVo ioa = ShopDataManager.GetInstance().GetItemInfoByTemplateId(Ida);
       MallItemVo iob = ShopDataManager.GetInstance().GetItemInfoByTemplateId(Idb);
       if (ioa.Template_BaseGlamour != iob.Template_BaseGlamour)
       {
           return ioa.Template_BaseGlamour < iob.Template_BaseGlamour ? 1 : -1;
       }
       // Sub type priority is Clothing, Fire, NOS, Vehicle, Skill, TeamSkill, Egg, Pet. The
       // earliest listed type held by either item wins. Two types that are both outside the list
       // compare equal.
       if (ioa.Template_subItemType != iob.Template_subItemType)
       {
           int mini = (int)eItemType.Clothing;
           if (ioa.Template_subItemType == mini)
           {
               return -1;
           }

           if (iob.Template_subItemType == mini)
           {
               return 1;
           }

           mini = (int)eItemType.Fire;
           if (ioa.Template_subItemType == mini)
           {
               return -1;
           }

           if (iob.Template_subItemType == mini)
           {
               return 1;
           }

           mini = (int)eItemType.NOS;
           if (ioa.Template_subItemType == mini)
           {
               return -1;
           }

           if (iob.Template_subItemType == mini)
           {
               return 1;
           }

           mini = (int)eItemType.Vehicle;
           if (ioa.Template_subItemType == mini)
           {
               return -1;
           }

           if (iob.Template_subItemType == mini)
           {
               return 1;
           }

           mini = (int)eItemType.Skill;
           if (ioa.Template_subItemType == mini)
           {
               return -1;
           }

           if (iob.Template_subItemType == mini)
           {
               return 1;
           }

           mini = (int)eItemType.TeamSkill;
           if (ioa.Template_subItemType == mini)
           {
               return -1;
           }

           if (iob.Template_subItemType == mini)
           {
               return 1;
           }

           mini = (int)eItemType.Egg;
           if (ioa.Template_subItemType == mini)
           {
               return -1;
           }

           if (iob.Template_subItemType == mini)
           {
               return 1;
           }

           mini = (int)eItemType.Pet;
           if (ioa.Template_subItemType == mini)
           {
               return -1;
           }

           if (iob.Template_subItemType == mini)
           {
               return 1;
           }
       }
       else
       {
           return 0;
       }
       return 0;
   }
   /// <summary>
   /// Mother is used only when the window is created. The new window is placed at the parent's
   /// origin at unit scale.
   /// </summary>
   public void SetExpireViewPlaneScripts(Transform Mother = null)
   {
       if (!CloseView)
       {
           if (ExpireViewPlaneScripts == null)
           {
               UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/ExpireView/ExpireViewWindow", delegate(GameObject bg, object oa)
               {
                   GameObject mNgui = GameObject.Instantiate(bg) as GameObject;

                   if (Mother != null)
                   {
                       mNgui.transform.parent = Mother;
                       mNgui.transform.localPosition = Vector3.zero;
                       mNgui.transform.localScale = Vector3.one;
                   }
                   mNgui.transform.name = "ExpireView";
                   ExpireViewPlaneScripts =mNgui.GetComponent<ExpireView>();
                   // The window receives the same ids and dictionary instances, so later changes
                   // to them are visible there.
                   ExpireViewPlaneScripts.ItemInfoList = ids;
                   ExpireViewPlaneScripts.TempDictionary = tempDictionary;
                   ExpireViewPlaneScripts.ItemCount = count;
               }, null, false, false);
           }
           else
           {
               ExpireViewPlaneScripts.ItemInfoList = ids;
               ExpireViewPlaneScripts.TempDictionary = tempDictionary;
               ExpireViewPlaneScripts.ItemCount = count;
           }
       }
   }

   public void close() {
       if (ExpireViewPlaneScripts != null) {
           ExpireViewPlaneScripts.close();
       }
   }

   /// <summary>
   /// Edits the open ExpireView's own ItemInfoList. A missing id is ignored, and removing the last
   /// id closes the window. Otherwise ItemCount follows the new size, for example 3 items becoming
   /// 2.
   /// </summary>
   public void RemoveId(int id) {
       List<int> outlist = ExpireView.Instance.ItemInfoList;
       int i = outlist.FindIndex(0, delegate(int e) { return e == id; });
       if (i == -1) {
           return;
       }
       outlist.RemoveAt(i);
       if (outlist.Count <= 0)
       {
           close();
       }
       else {
           ExpireView.Instance.ItemCount = outlist.Count;
       }
   }
}
