/*
 * Builds a paged server picker each time the object is enabled: one left-hand toggle and one
 * right-hand panel per page, both cloned from templates. ELITE servers are dropped from the list
 * first. The page count is then derived from ZoneConfig.countPerPage, and each page's range label
 * and UIServerChooseTable settings are set before cloning. clear destroys the clones by their
 * (Clone) names; without it, every later enable adds another full set of pages.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ServerChooseMenu : MonoBehaviour {

    public GameObject RootServerGroup;
    public GameObject ToggleServerGroup;
    public GameObject ToggleInterServer;
    public UIGrid toggleLeftList;

    int countPerPage;//每一页区服务器的数量
    int pageNo;
    int pageCount;//分页的页数
    List<LoginServerVo> allServerVo;

	void OnEnable () {
        ToggleInterServer.transform.FindChild("Label").GetComponent<UILabel>().text 
            = Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.name;

        ToggleInterServer.SetActive(false);//本服需要隐藏，因为分页里面包含了本服

        // countPerPage must be a positive number: int.Parse throws on text that is not a number,
        // and zero makes the division below throw.
        countPerPage = int.Parse(Singleton<CarRaceGlobal.GlobalData>.Instance.ZoneConfig.countPerPage);

        // This is ServerListConfig's cached list, so the ELITE removals below also change what
        // later GetAllServerList callers receive.
        allServerVo= Singleton<ServerListConfig>.Instance.GetAllServerList();
        for (int i = 0; i < allServerVo.Count;i++ )
        {
            if (allServerVo[i].State==ServerState.ELITE)
            {
                allServerVo.Remove(allServerVo[i]);
                // Stepping back means the element that slid into slot i is still checked.
                i--;
            }
        }
        // For example, 25 servers at 10 per page give 2, plus 1 for the remainder, so 3 pages.
        // Zero servers still give 1 page, because 0 < 10.
        pageCount = allServerVo.Count / countPerPage;
        //哪怕是只有一台服务器的时候也需要分页
        if (allServerVo.Count % countPerPage != 0 || allServerVo.Count < countPerPage)
        {
            pageCount++;
        }

        for (int i = 0; i < pageCount; i++)
        {
            pageNo = i+1;

            //Get UI
            GameObject copyLeft = UnityEngine.Object.Instantiate(ToggleServerGroup, ToggleServerGroup.transform.parent.position,
                ToggleServerGroup.transform.parent.rotation) as GameObject;

            copyLeft.transform.SetParent(ToggleServerGroup.transform.parent);

            copyLeft.transform.localPosition = Vector3.zero;
            copyLeft.transform.localScale = Vector3.one;

            string quName =Singleton<UIText>.Instance.GetTextValue("区");
			// Start and end are equal only when countPerPage is 1, which gives a single-zone
			// label. Ranges follow the page number alone, so page 3 of 25 servers reads 21 to 30.
			if((pageNo-1)*countPerPage+1==pageNo*countPerPage)
            {
				copyLeft.transform.FindChild("Label").GetComponent<UILabel>().text = (pageNo -1) * countPerPage + 1 +quName;
            }
            else
            {
				copyLeft.transform.FindChild("Label").GetComponent<UILabel>().text = (pageNo - 1) * countPerPage + 1 + quName + "-" + pageNo * countPerPage + quName;
            }

            // Set on the template just before it is cloned, so the clone starts with this page's
            // values.
            RootServerGroup.transform.FindChild("MallTable").GetComponent<UIServerChooseTable>().pageNo = pageNo;
            RootServerGroup.transform.FindChild("MallTable").GetComponent<UIServerChooseTable>().countPerPage = countPerPage;

            //Get UI
            GameObject copyRight = UnityEngine.Object.Instantiate(RootServerGroup, RootServerGroup.transform.parent.position,
                RootServerGroup.transform.parent.rotation) as GameObject;

            copyRight.transform.SetParent(RootServerGroup.transform.parent);

            copyRight.transform.localPosition = new Vector3(125,-54,0);
            copyRight.transform.localScale = Vector3.one;

            //Active UI
            copyLeft.GetComponent<UIToggledObjects>().activate.Clear();
            // The clone inherits the template's activate list, so the list is cleared first and
            // then holds only this page's panel.
            copyLeft.GetComponent<UIToggledObjects>().activate.Add(copyRight);

            copyLeft.SetActive(true);
            copyRight.SetActive(true);
        }

        toggleLeftList.RemoveChild(ToggleServerGroup.transform);
        toggleLeftList.RemoveChild(ToggleInterServer.transform);


        toggleLeftList.AddChild(ToggleInterServer.transform);
        toggleLeftList.AddChild(ToggleServerGroup.transform);

        toggleLeftList.repositionNow = true;
    }
    //Release UIGrid,adp = 1.5M
    public void clear()
    {
        // Matches the name Unity gives instantiated objects, so only the toggles made in OnEnable
        // are removed and the templates remain.
        foreach (Transform child in toggleLeftList.gameObject.transform)
        {
            if (child.gameObject.name=="ToggleServerGroup(Clone)")
            {
                toggleLeftList.RemoveChild(child);
                toggleLeftList.repositionNow = true;
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }

        // The panel clones are not children of toggleLeftList, so they are only destroyed.
        foreach (Transform child in RootServerGroup.transform.parent)
        {
            if (child.gameObject.name=="RootServerGroup(Clone)")
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
        }
        toggleLeftList.repositionNow = true;
    }
}
