/*
 * Full-screen viewer for a player's photo library, which holds up to eight photos keyed by slot
 * 0–7. Show loads the viewer prefab asynchronously, orders the existing slots starting from the
 * tapped one, and switches between owner buttons (delete, set as avatar) and visitor buttons
 * (like, report). It then calls InitMallTableADPoint to build page dots and photo items, whose
 * textures and like counts UPDateList fills a physics step later. FixedUpdate reads which item the
 * centering control has snapped to, maps it through indexList to curPhotoReal and lights the
 * matching dot. The action buttons all act on curPhotoReal, and closing destroys the loaded
 * prefab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class UIBigPhotoLibrary : MonoBehaviour
{
    //UI 管理
    public UICenterOnChild centerControl;

    public UIGrid _PointList;

    private PlayerData _playerData;

    /// <summary>
    /// Photo id per slot key. Delete removes entries from this dictionary in place, so the caller's
    /// dictionary changes too.
    /// </summary>
    Dictionary<int, string> _PhotoLibrary;

    /// <summary>
    /// Like count per slot key; read when filling items and when a like is sent.
    /// </summary>
    Dictionary<int, int> _PhotoLibraryLike;

    /// <summary>
    /// Existing slot keys in display order: from the tapped slot up to 7, then wrapping round to 0.
    /// The item named "itemN" shows the photo at indexList[N].
    /// </summary>
    private List<int> indexList = new List<int>();

    int curOpen;

    /// <summary>
    /// Number of existing slots below the tapped one. It turns a display position back into a rank
    /// in ascending key order for the page dots.
    /// </summary>
    int deviation;

    /// <summary>
    /// Display position last handled by FixedUpdate; starting at -1 makes the first centered item
    /// always update curPhotoReal.
    /// </summary>
    private int curPhoto = -1;

    public UIScrollView _ScrollView;

    private Vector3 localPositionOfScrollView;
    private Vector2 offsetOfPanel;

    /// <summary>
    /// Slot key of the centered photo. -1 means none, and the action buttons then send nothing.
    /// </summary>
    public int curPhotoReal = -1;
    /// <summary>
    /// Position of that photo within indexList.
    /// </summary>
    public int curPhotoRealIndex = -1;

    /// <summary>
    /// Set only by the five-argument Show. When it is null, the avatar, delete and like actions
    /// skip refreshing the profile window.
    /// </summary>
    private UIPersonInfoWindow _personinfo;

    public GameObject PhotoList, Del, likes, ToReport, settingAvatar, Mother;

    private bool first;
    public void Start()
    {
    }

    /// <summary>
    /// Both Show overloads do the same work; this one also keeps the profile window so later
    /// actions can refresh it. Fields are assigned inside the load callback, so the button handlers
    /// have no data until the prefab has loaded.
    /// </summary>
    public void Show(PlayerData playerData, Dictionary<int, string> PhotoLibrary, Dictionary<int, int> PhotoLibraryLike, int index, UIPersonInfoWindow personinfo)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/PersonInfoWindow/BigPhotoLibraryShow", (prefab, obj) => {
            var go = Instantiate(prefab) as GameObject;
            if (null != go)
            {
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                go.name = "BigPhotoLibraryShow";
                this.PhotoList = go;
                _playerData = playerData;
                _PhotoLibrary = PhotoLibrary;
                _PhotoLibraryLike = PhotoLibraryLike;
                _personinfo = personinfo;
                curPhotoReal = index;
                curPhotoRealIndex = 0;
                // Own library gets the delete and set-avatar buttons; anyone else's gets the like
                // and report buttons.
                if (playerData.PlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
                {
                    //显示删除按钮
                    Del.SetActive(true);
                    settingAvatar.SetActive(true);
                    likes.SetActive(false);
                    ToReport.SetActive(false);
                }
                else
                {
                    Del.SetActive(false);
                    settingAvatar.SetActive(false);
                    likes.SetActive(true);
                    ToReport.SetActive(true);
                }
                //赋值list的index
                indexList.Clear();
                deviation = 0;
                // With slots {0,2,3,5} and index 3, this loop adds 3 and 5, and the next loop adds
                // 0 and 2. That gives indexList [3,5,0,2] and deviation 2.
                for (int i = index; i < 8; i++)
                {
                    if (_PhotoLibrary.ContainsKey(i))
                    {
                        indexList.Add(i);
                    }
                }
                // Appends the slots below the tapped one and counts each of them into deviation.
                for (int i = 0; i < index; i++)
                {
                    if (_PhotoLibrary.ContainsKey(i))
                    {
                        indexList.Add(i);
                    }
                    if (_PhotoLibrary.ContainsKey(i))
                    {
                        deviation++;
                    }
                }

                PhotoList.SetActive(true);
                // The back button on the loaded prefab closes the viewer through BackBtnsClick.
                NGUIEvent.AddClick(PhotoList.transform.Find("Spriteback").GetComponent<UIButton>(), BackBtnsClick);

                centerControl = PhotoList.transform.Find("Content/UnitTemplate(Clone)").GetComponent<UICenterOnChild>();
                _ScrollView = PhotoList.transform.Find("Content").GetComponent<UIScrollView>();
                // Puts the scroll panel one depth above this panel so the photos draw over it.
                _ScrollView.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;

                InitMallTableADPoint(indexList.Count);
            }
        }, null, false, false);
    }

    public  void Show(PlayerData playerData, Dictionary<int, string> PhotoLibrary, Dictionary<int, int> PhotoLibraryLike, int index)
    {
        UIPrefabAssetBundleLoader.AsyncLoadUIPrefab("ResUIPrefabs/PersonInfoWindow/BigPhotoLibraryShow", (prefab, obj) => {
            var go = Instantiate(prefab) as GameObject;
            if (null != go)
            {
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                go.name = "BigPhotoLibraryShow";
                this.PhotoList = go;
                _playerData = playerData;
                _PhotoLibrary = PhotoLibrary;
                _PhotoLibraryLike = PhotoLibraryLike;
                curPhotoReal = index;
                curPhotoRealIndex = 0;
                if (playerData.PlayerId == Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.PlayerId)
                {
                    //显示删除按钮
                    Del.SetActive(true);
                    settingAvatar.SetActive(true);
                    likes.SetActive(false);
                    ToReport.SetActive(false);
                }
                else
                {
                    Del.SetActive(false);
                    settingAvatar.SetActive(false);
                    likes.SetActive(true);
                    ToReport.SetActive(true);
                }
                //赋值list的index
                indexList.Clear();
                deviation = 0;
                for (int i = index; i < 8; i++)
                {
                    if (_PhotoLibrary.ContainsKey(i))
                    {
                        indexList.Add(i);
                    }
                }
                for (int i = 0; i < index; i++)
                {
                    if (_PhotoLibrary.ContainsKey(i))
                    {
                        indexList.Add(i);
                    }
                    if (_PhotoLibrary.ContainsKey(i))
                    {
                        deviation++;
                    }
                }

                PhotoList.SetActive(true);
                NGUIEvent.AddClick(PhotoList.transform.Find("Spriteback").GetComponent<UIButton>(), BackBtnsClick);

                centerControl = PhotoList.transform.Find("Content/UnitTemplate(Clone)").GetComponent<UICenterOnChild>();
                _ScrollView = PhotoList.transform.Find("Content").GetComponent<UIScrollView>();
                _ScrollView.GetComponent<UIPanel>().depth = GetComponent<UIPanel>().depth + 1;

                InitMallTableADPoint(indexList.Count);
            }
        }, null, false, false);
    }

    /// <summary>
    /// Polled every physics step while the viewer is open, to track which item is centered.
    /// </summary>
    private void FixedUpdate()
    {
        if (PhotoList != null && PhotoList.activeInHierarchy)
        {
            if (centerControl.centeredObject != null)
            {
                var name = centerControl.centeredObject.name;
                if (name.StartsWith("item"))
                {
                    // Uses only the last character of the name, which matches the names
                    // item0–item7 built from the eight-slot list.
                    var index = int.Parse((name[name.Length - 1]).ToString());
                    if(curPhoto != index)
                    {
                        SetCurPhotoReal(index);
                        curPhoto = index;

                    }
                    
                    
                    for (int i = 0; i < _PointList.transform.childCount; i++)
                    {
                        var findChild = _PointList.transform.Find("item" + i);
                        if (GameObjectTools.GetActive(findChild))
                        {
                            // Lights dot i only for the centered photo's rank in key order. With
                            // indexList [3,5,0,2] and deviation 2, centering item0 (slot 3) gives
                            // (0+2)%4 = 2, the third dot, because slot 3 is the third existing
                            // key.
                            findChild.GetChild(0).gameObject.SetActive(i == ((curPhotoRealIndex+deviation) % indexList.Count));
                        }
                    }
                }
            }
        }
    }




    void SetCurPhotoReal(int index)
    {
        curPhotoReal = indexList[index];//当前photo
        curPhotoRealIndex = index;
    }

    public void OnCancelClick()
    {
        // Destroying the loaded prefab and clearing PhotoList stops FixedUpdate's work; the next
        // Show loads a fresh copy.
        NGUITools.Destroy(PhotoList);
        PhotoList = null;
        gameObject.SetActive(false);

    }
    public void BackBtnsClick()
    {
        NGUITools.Destroy(PhotoList);
        PhotoList = null;
        gameObject.SetActive(false);
    }

    public void BtnsSettingAvatar()
    {
        // Asks for confirmation first; the server call runs only on OK.
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("是否要将当前照片设为头像？"), MsgBoxType.OK_CANCEL, (MsgBoxEvent _event) =>
        {
            if (_event == MsgBoxEvent.OK)
            {
                int settingPhoto = curPhotoReal;
                Loading.ShowSimple(-1f, true);
                if (settingPhoto != -1 && _PhotoLibrary.ContainsKey(settingPhoto))
                {
                    PhotoLibrarySend.SettingAvatar(_PhotoLibrary[settingPhoto], () =>
                    {
                        // On success, the global player info takes the chosen photo id as its
                        // avatar, and the profile window, if any, shows it.
                        Singleton<CarRaceGlobal.GlobalData>.Instance.PlayerInfo.Avatar = _PhotoLibrary[settingPhoto];
                        if (_personinfo != null)
                            _personinfo.UpdateAvatar(_PhotoLibrary[settingPhoto]);
                    });
                }
                else
                {
                    Loading.DismissSimple();
                }
            }
        });


    }

    public void DelBtnsClick()
    {
        MsgBox.Show(Singleton<UIText>.Instance.GetTextValue("是否要删除当前照片，删除后该照片的点赞记录将清空？"),MsgBoxType.OK_CANCEL,(MsgBoxEvent _event) =>
        {
            if (_event == MsgBoxEvent.OK)
            {
                int DelPhoto = curPhotoReal;
                Loading.ShowSimple(-1f, true);
                if (DelPhoto != -1 && _PhotoLibrary.ContainsKey(DelPhoto))
                {
                    // Delete is sent with the photo id, not the slot key.
                    PhotoLibrarySend.DelPicture(_PhotoLibrary[DelPhoto],
                        (int rtcode, string avatar) =>
                        {
                            Loading.DismissSimple();
                            if (rtcode == 0)
                            {
                                // On success the slot is removed locally, the viewer closes, the
                                // profile window reloads its picture list and a toast confirms.
                                _PhotoLibrary.Remove(DelPhoto);//修改最新的数据
                                OnCancelClick();
                                if (_personinfo != null)
                                {
                                    //刷新照片显示
                                    _personinfo.GetPictureList();
                                }
                                Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("图片删除成功"), 2f, ToastMark.correct);
                            }
                            else
                            {
                                // A nonzero return code also drops the slot locally but leaves the
                                // viewer open.
                                _PhotoLibrary.Remove(DelPhoto);//修改最新的数据
                            }
                        });
                }
                else
                {
                    Loading.DismissSimple();
                }
            }
        });
    }

    /// <summary>
    /// Shows the first count page dots and hides the rest. It then makes the content hold items
    /// named item0 to item(count-1), creating missing ones from the Mother template and destroying
    /// extras. numX covers the larger of count and the existing children, so count 3 with 5
    /// children visits 0–4 and removes item3 and item4.
    /// </summary>
    public void InitMallTableADPoint(int count)
    {
        // This loading indicator is dismissed at the end of UPDateList.
        Loading.ShowSimple(-1f, true);
        int numX = count < _PointList.transform.childCount ? _PointList.transform.childCount : count;
        for (int i = 0; i < numX; ++i)
        {
            var subX = _PointList.transform.Find("item" + i);
            if (i < count)
            {
                subX.gameObject.SetActive(true);
            }
            else
            {
                subX.gameObject.SetActive(false);
            }
        }

        numX = count < centerControl.transform.childCount ? centerControl.transform.childCount : count;
        for (int j = 0; j < numX; ++j)
        {
            var subX = centerControl.gameObject.transform.Find("item" + j);

            //新建图片
            if (j < count)
            {
                if (subX == null)
                {
                    subX = NGUITools.AddChild(centerControl.gameObject, Mother).transform;
                    subX.name = "item" + j;
                    subX.GetComponent<UITexture>().mainTexture = null;
                }
            }
            else
            {
                if (subX != null)
                {
                    NGUITools.Destroy(subX);
                }
            }
        }

        // Textures and like counts are filled by the coroutine; grid repositioning is only
        // requested here.
        StartCoroutine(UPDateList(numX, count));




        centerControl.transform.GetComponent<UIGrid>().repositionNow = true;
        _PointList.repositionNow = true;
    }


    public void toReport()
    {
        ReportWindow.ReportHead(_playerData.PlayerName, _playerData.PlayerId, _playerData.ServerId);
    }


    public void BtnLikes()
    {
        int settingPhoto = curPhotoReal;
        Loading.ShowSimple(-1f, true);
        if (settingPhoto != -1 && _PhotoLibrary.ContainsKey(settingPhoto))
        {
            PhotoLibrarySend.Like(_PhotoLibrary[settingPhoto], _playerData.PlayerId, _playerData.ServerId, () =>
            {
                if(RefitAction.Instance.onReceiveBigPhotoLibraryItemInfos != null)
                {
                    // Raises the shared like event with the stored count plus one, so every
                    // UIBigPhotoLibraryItem holding this slot key updates its label.
                    RefitAction.Instance.onReceiveBigPhotoLibraryItemInfos(settingPhoto, _PhotoLibraryLike[settingPhoto] + 1);
                }

                if (_personinfo != null)
                {
                    _personinfo.GetPictureList();
                }
            });

        }
        else
        {
            Loading.DismissSimple();
        }
    }

    /// <summary>
    /// Sends the same like request as BtnLikes. Afterwards it refreshes the Cupid fast-invite
    /// picture list instead of raising the like event or touching the profile window.
    /// </summary>
    public void BtnLikesForCupid()
    {
        int settingPhoto = curPhotoReal;
        Loading.ShowSimple(-1f, true);
        if (settingPhoto != -1 && _PhotoLibrary.ContainsKey(settingPhoto))
        {
            PhotoLibrarySend.Like(_PhotoLibrary[settingPhoto], _playerData.PlayerId, _playerData.ServerId, () =>
            {
                if (TheLoveOfCupidControl.Instance != null)
                {
                    TheLoveOfCupidControl.Instance.newFastInvite.GetPictureList();
                }
            });

        }
        else
        {
            Loading.DismissSimple();
        }
    }

    private void ResetScrollView()
    {
        _ScrollView.DisableSpring();
        centerControl.GetComponent<UIWrapContent>().SortBasedOnScrollMovement();
        _ScrollView.transform.localPosition = localPositionOfScrollView;
        _ScrollView.transform.GetComponent<UIPanel>().clipOffset = offsetOfPanel;
    }

    /// <summary>
    /// Waits one physics step, then for each of the first count items sets the texture request and
    /// like count for the slot at indexList[j]. Each item is hidden while being set and shown again
    /// afterwards.
    /// </summary>
    private IEnumerator UPDateList(int forCount, int count)
    {
        yield return new WaitForFixedUpdate();

        for (int j = 0; j < forCount; ++j)
        {
            var subX = centerControl.gameObject.transform.Find("item" + j);

            //新建图片
            if (j < count)
            {
                if (subX == null)
                {
                    subX = NGUITools.AddChild(centerControl.gameObject, Mother).transform;
                    subX.name = "item" + j;
                }

                subX.gameObject.SetActive(false);
                AvatarUtil.GetPhotoLibraryTexture(_playerData, _PhotoLibrary[indexList[j]], subX.GetComponent<UITexture>(), false, true);
                subX.GetComponent<UIBigPhotoLibraryItem>().SetInfo(indexList[j], _PhotoLibraryLike[indexList[j]]);
                subX.gameObject.SetActive(true);
            }
        }
        Loading.DismissSimple();
    }

    /// <summary>
    /// Springs the scroll panel by +650 on x, then recenters on the nearest item. The loading
    /// indicator stays up until the spring finishes.
    /// </summary>
    public void buttonLeft()
    {
        UIScrollView drag = NGUITools.FindInParents<UIScrollView>(centerControl.gameObject);
        Transform dv = drag.panel.cachedTransform;
        Vector3 dodgePosition = new Vector3(-650, 0, 0);
        Loading.ShowSimple(-1f, true);
        SpringPanel.Begin(drag.panel.cachedGameObject, dv.localPosition - dodgePosition, 20).onFinished
            = () =>
            {
                centerControl.Recenter();
                Loading.DismissSimple();
            };
    }

    /// <summary>
    /// Mirror of buttonLeft: springs the panel by -650 on x, then recenters.
    /// </summary>
    public void buttonRight()
    {
        UIScrollView drag = NGUITools.FindInParents<UIScrollView>(centerControl.gameObject);
        Transform dv = drag.panel.cachedTransform;
        Vector3 dodgePosition = new Vector3(650, 0, 0);
        Loading.ShowSimple(-1f, true);
        SpringPanel.Begin(drag.panel.cachedGameObject, dv.localPosition - dodgePosition, 20).onFinished
            = ()=>
            {
                centerControl.Recenter();
                Loading.DismissSimple();
            };
    }
}
