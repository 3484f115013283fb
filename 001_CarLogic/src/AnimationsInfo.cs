/*
 * Builds the default animation container from table rows: each row's AnimationName is split on ';'
 * into AnimationInfo entries registered under its AnimationKey, and the container is stored before
 * base.Init() runs.
 */
using System.Collections.Generic;

[TableFile]
class AnimationsConfigInfo : DBaseInfo
{
    public string AnimationKey; //动画key
    public string AnimationName; //动画名称列表
}

public class AnimationsInfoCsv : AnimationsInfoBase
{
    public override void Init ()
    {
        List<AnimationsConfigInfo> infoList = TableReader.GetInfos<AnimationsConfigInfo>();
        AnimationsConfigContainer defaultAnimations = new AnimationsConfigContainer();
        for (int i = 0; i < infoList.Count; i++) {
            string[] names = infoList[i].AnimationName.Split(';');
            // String.Split never returns null or an empty array, so this is always true; an empty
            // name string yields one entry with an empty Name.
            if(names != null && names.Length > 0) {
                List<AnimationInfo> infos = new List<AnimationInfo>();
                for(int j = 0; j < names.Length; j++) {
                    AnimationInfo info =  new AnimationInfo();
                    info.Name = names[j];
                    infos.Add(info);
                }
                defaultAnimations.AddAnimationInfo(infoList[i].AnimationKey,infos);
            }

        }
        _defaultAnimations = defaultAnimations;
        base.Init ();

    }


}
