/*
 * Inspector-driven test component. Setting reset builds a small JSON object with LitJson, logs its
 * text, parses it back and logs the result. Its other methods keep the list dt the same length as
 * wrapTable's item count.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;

public class Test : MonoBehaviour
{
    public UIWrapTable wrapTable;
    public UIWrapContent wrapContent;

    public int itemCount = 19;
    public int factor = 1;
    public bool reset = false;
    public bool testAdd = false;
    public bool testDel = false;
    public int pageCount = 19;

    private List<int> dt = new List<int>{1,3,5,7,9,11,13,15,17,19,21,23,25,27,29,31,33,35,37,39,41};


    void Awake()
    {

    }

    void Start()
    {

    }

	// Update is called once per frame
	void Update ()
    {
	    if (reset)
        {
            // Cleared at once so the JSON test runs once per toggle, not every frame.
            reset = false;

            LitJson.JsonData jd = new LitJson.JsonData();

            jd["name"] = "sampleuser";
            jd["sex"] = "male";
            jd["age"] = 28;

            string jsonObject = jd.ToJson();
            D.Log(jsonObject);

            //解析
            JsonData json = LitJson.JsonMapper.ToObject(jsonObject);

            D.Log(json);
        }
	}

    /// <summary>
    /// 清理Wrap List数据
    /// </summary>
    void RestWrapTable()
    {
        dt.Clear();
        for (int i = 0; i < itemCount; i++)
            dt.Add(i);

        wrapTable.ItemCount = dt.Count;
    }

    /// <summary>
    /// 项目重新声明初始化
    /// </summary>
    /// <param name="index"></param>
    /// <param name="tran"></param>
    void OnItemChange(int index, Transform tran)
    {
        tran.Find("Label").GetComponent<UILabel>().text = dt[index].ToString();
    }

     public void OnItemClick(Transform tran)
    {
        // The same index is removed from dt and from wrapTable so the two stay aligned.
        int index = wrapTable.GetIndexOfItem(tran);
        dt.RemoveAt(index);
        wrapTable.RemoveItemByIndex(index);

    }

    public void OnAddData()
    {
        // Continues the numbering from the current count: with 21 items and pageCount 19, it adds
        // 21 through 39.
        int end = dt.Count + pageCount;
        for (int i = dt.Count; i < end; i++)
            dt.Add(i);
        wrapTable.AddItems(pageCount);

    }
}
