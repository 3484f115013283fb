/*
 * Shows one animated chat face cell. Assigning Info finds the face's atlas among ListAtlas by
 * name, or loads it, and then starts a looping sprite animation whose frames share the face's name
 * prefix. Clicking the cell reports the face's ShowString through selectFace.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UICellChatFace : MonoBehaviour {

    private ChatFaceInfos _info;
    public ChatFaceInfos Info
    {
        get { return _info; }
        set
        {
            // The setter loads and redraws on every assignment, even when the same info is
            // assigned again.
            _info = value;
            updateFace();
        }
    }

    public UISprite spriteFace;
    public Action<string> selectFace;


    private void updateFace()
    { 
        // The sprite stays hidden and the loading indicator stays up until the atlas callback
        // runs, which may happen later if the atlas has to be loaded.
        UISpriteAnimation _animation = spriteFace.GetComponent<UISpriteAnimation>();
        spriteFace.gameObject.SetActive(false);
        Loading.ShowSimple(-1, true);

        Action<UIAtlas> callBack = delegate(UIAtlas _atlas)
        {
            spriteFace.atlas = _atlas;
            // The first frame is the template name with "0" appended, for example "smile0". The
            // animation then steps through names with the same prefix.
            spriteFace.spriteName = Info.FaceSpriteTemplateName + "0";
            spriteFace.MakePixelPerfect();
            spriteFace.gameObject.SetActive(true);

            _animation.framesPerSecond = _info.FPS;
            _animation.namePrefix = Info.FaceSpriteTemplateName;
            _animation.loop = true;
            _animation.enabled = true;
            Loading.DismissSimple();
        };


        // Only ListAtlas is searched, matching on AtlasName.
        UIAtlas tmpAtlas = ListAtlas.Find((UIAtlas atlas) => { return atlas.name == Info.AtlasName; });
        if (tmpAtlas == null)
        {
            Singleton<ResourcesManager>.Instance.CreatBase(Info.AtlasName,
                (BaseGenerate obj, object data) =>
                {
                    UIAtlas _atlas = ((GameObject)obj.BaseLoadObject).GetComponent<UIAtlas>();
                    // The loaded atlas is renamed to the AtlasName passed as load data.
                    _atlas.name = data as string;
                    callBack(_atlas);
                }, Info.AtlasName, true, false, false, false, false);
        }
        else
        {
            callBack(tmpAtlas);
        }
    }

    public List<UIAtlas> ListAtlas;

    public void onFace()
    {
        D.Log(_info.ShowString);
        if (selectFace != null)
        {
            selectFace(_info.ShowString);
        }
    }

    private void OnDestroy()
    {
        selectFace = null;
    }
}
