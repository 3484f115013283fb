/*
 * Fills the LabelSkillDes label once on Start with every description from QQPrivilegesDataSheet,
 * numbered from 1 and separated by newlines with none after the last; Show and Hide only toggle
 * the game object.
 */
using System.Collections.Generic;
using UnityEngine;

public class QQPrivilegesTip : MonoBehaviour
{
    private List<QQPrivilegesDes> _privilegesDes;

    void Start()
    {
        _privilegesDes = QQPrivilegesDataSheet.GetInstance().GetAllSkillsDes();

        string stDes = string.Empty;

        for (int i = 0; i < _privilegesDes.Count; i++)
        {
            stDes += (i + 1) + "." + _privilegesDes[i].des;

            if (i + 1 != _privilegesDes.Count)
            {
                stDes += "\n";
            }
        }

        transform.Find("LabelSkillDes").GetComponent<UILabel>().text = stDes;
    }

    void Update()
    {
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
