/*
 * Holds a character's sex, the ordered names of body-part slots and the paths to load. Only body,
 * hair, face and shoes are constants. baseBody lists the single part "body".
 */
using System.Collections.Generic;
using UnityEngine;

public class BodyData
{
    public string sex = null;
    //部位类型
    public const string body = "body";
    public const string hair = "hair";
    public const string face = "face";
    public const string shoes = "shoes";
    public string[] bodyPart = new string[] { hair,body,face,"eyes",shoes,"mouth",
                                              "back","hold","tail","bag","decoration","headdress" };

    //加载路径
    public List<string> bodyPath = new List<string>();

    public static string[] baseBody = new string[]{"body"};
}
