/*
 * Shows a window listing the player's cars and reports the pick through OnCarChangeClose when the
 * window closes. The close button reports null. Setting Visable true loads the window prefab the
 * first time and refills the list on every showing; setting it false closes the window. Release
 * destroys the window, so the next showing loads the prefab again.
 */
using System;
using UnityEngine;

/// <summary>
/// Car choice popup: lists the player's cars (no trial cars when IsButExperience); closing it
/// hands the chosen car, or null, to OnCarChangeClose.
/// </summary>
public class CarChangeCtrl
{
    const string PrefabPath = "ResUIPrefabs/Garage/CarChangeWindow";

    private GameObject _window;
    private CarVO _selected;

    public bool IsButExperience;
    public Action<CarVO> OnCarChangeClose;

    public bool Visable
    {
        get { return _window != null && _window.activeSelf; }
        set
        {
            if (!value)
            {
                Close();
                return;
            }
            // The choice is reset before each showing, so closing without a pick reports null
            // rather than the previous car.
            _selected = null;
            if (_window != null)
            {
                Fill();
                return;
            }
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(PrefabPath, (obj, o) =>
            {
                _window = NGUITools.AddChild(Utils.GetUICamera().gameObject, obj);
                UIEventListener.Get(_window.transform.Find("ButtonClose").gameObject).onClick = go => Close();
                Fill();
            }, null);
        }
    }

    void Fill()
    {
        _window.SetActive(true);
        UIGrid grid = _window.GetComponentInChildren<UIGrid>();
        // The grid's first child is kept as the item template. Every other child is destroyed,
        // walking from the last one down to index 1, before the list is rebuilt.
        GameObject template = grid.transform.GetChild(0).gameObject;
        for (int i = grid.transform.childCount - 1; i > 0; i--)
        {
            GameObject.Destroy(grid.transform.GetChild(i).gameObject);
        }
        template.SetActive(false);
        foreach (CarVO vo in PlayerData.Data.carList)
        {
            if (IsButExperience && vo.isExperience)
            {
                continue;
            }
            // The copy into a local gives each click handler its own car to capture.
            CarVO car = vo;
            GameObject item = NGUITools.AddChild(grid.gameObject, template);
            item.SetActive(true);
            item.GetComponentInChildren<UILabel>().text = car.CarName;
            // A pick stores the car before Close, so OnCarChangeClose receives it.
            UIEventListener.Get(item).onClick = go => { _selected = car; Close(); };
        }
        grid.Reposition();
    }

    void Close()
    {
        // Close returns early when the window is already hidden, so OnCarChangeClose fires once
        // per showing.
        if (_window == null || !_window.activeSelf)
        {
            return;
        }
        _window.SetActive(false);
        if (OnCarChangeClose != null)
        {
            OnCarChangeClose(_selected);
        }
    }

    public void Release()
    {
        if (_window != null)
        {
            GameObject.Destroy(_window);
        }
        _window = null;
    }
}
