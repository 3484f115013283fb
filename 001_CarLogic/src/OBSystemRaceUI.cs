/*
 * Spectator player list with up to six slots: three in the right group and three in the left
 * group, found by fixed transform paths. InitPlayerInfoUI must run first. It builds the slots,
 * fills them with cars by team or by list order, and then simulates a click on the slot of the
 * first car in the list. A click on a slot highlights only that slot, shows the player's name in
 * the current-player label, and passes the slot's car to the callback given by the owner.
 */
using System;
using System.Collections.Generic;
using CarLogic;
using UnityEngine;

public class OBSystemRaceUI : MonoBehaviour
{
    private static int MAX_PLAYER = 6;
    private UILabel _currentPlayerName;
    private Action<CarView> _onPlayerInfoClicked;

    public List<OBSystemUIPlayerInfo> _righPlayers = new List<OBSystemUIPlayerInfo>();
    public List<OBSystemUIPlayerInfo> _leftPlayers = new List<OBSystemUIPlayerInfo>();
    private void InitUI()
    {
        // The lists are cleared so a repeated init does not keep old slots. Slots 0 to 2 go in the
        // right list and slots 3 to 5 in the left list, named Player3 to Player5 in the hierarchy.
        _righPlayers.Clear();
        _leftPlayers.Clear();

        for (int i = 0; i < MAX_PLAYER; ++i)
        {
            OBSystemUIPlayerInfo info = new OBSystemUIPlayerInfo();
            if (i < (MAX_PLAYER / 2))
            {
                GameObject rightPlayerInfoObj = transform.Find("PlayerListGroup/ShowHideTween/PlayerList/RighGroup/RighGroupTable/Player" + i).gameObject;
                info.Init(rightPlayerInfoObj, OnUIPlayerInfoClick);
                _righPlayers.Add(info);
            }
            else
            {
                GameObject leftPlayerInfoObj = transform.Find("PlayerListGroup/ShowHideTween/PlayerList/LeftGroup/LeftGroupTable/Player" + i).gameObject;
                info.Init(leftPlayerInfoObj, OnUIPlayerInfoClick);
                _leftPlayers.Add(info);
            }

            // Every slot starts hidden and unselected; filling a slot shows it.
            info.SetActive(false);
            info.SetSelected(false);
        }

        _currentPlayerName = transform.Find("CurrentPlayer/PlayerName").GetComponent<UILabel>();
    }

    /// <summary>
    /// Called both for real clicks and for the initial selection. The highlight is exclusive across
    /// both lists.
    /// </summary>
    private void OnUIPlayerInfoClick(OBSystemUIPlayerInfo info)
    {
        SetCurrentPlayerName(info.GetPlayerName());

        for (int i = 0; i < _righPlayers.Count; ++i)
        {
            _righPlayers[i].SetSelected(_righPlayers[i] == info);
        }

        for (int j = 0; j < _leftPlayers.Count; ++j)
        {
            _leftPlayers[j].SetSelected(_leftPlayers[j] == info);
        }

        if (_onPlayerInfoClicked != null)
        {
            _onPlayerInfoClicked(info.PlayerCar);
        }
    }

    private void SetCurrentPlayerName(string name)
    {
        if (null != _currentPlayerName)
        {
            _currentPlayerName.text = name;
        }
    }

    private void InitTeamPlayerInfoUI(List<CarView> players)
    {
        OBSystemUIPlayerInfo firstClickPlayerInfoUI = null;
        int blueTeamIndex = 0;
        // Blue players fill right slots from index 0 upward, and red players fill left slots from
        // index 2 downward, so each side holds at most three. For example, players [blue, red,
        // blue, red] end up in right 0 and 1, and left 2 and 1.
        int redTeamIndex = 2;
        for (int i = 0; i < players.Count; ++i)
        {
            if (players[i].PlayerInfo.Info<RoomMember>().Player.team == RaceTeam.BLUE)
            {
                _righPlayers[blueTeamIndex].PlayerCar = players[i];
                _righPlayers[blueTeamIndex].SetActive(true);
                _righPlayers[blueTeamIndex].SetTeamImage(RaceTeam.BLUE);
                
                // Only the car at list index 0 is selected at the start, whichever team it is on.
                if(i == 0)
                {
                    firstClickPlayerInfoUI = _righPlayers[blueTeamIndex];
                }

                ++blueTeamIndex;
            }
            else
            {
                _leftPlayers[redTeamIndex].PlayerCar = players[i];
                _leftPlayers[redTeamIndex].SetActive(true);
                _leftPlayers[redTeamIndex].SetTeamImage(RaceTeam.RED);

                if(i == 0)
                {
                    firstClickPlayerInfoUI = _leftPlayers[redTeamIndex];
                }

                --redTeamIndex;
            }

            
        }

        OnUIPlayerInfoClick(firstClickPlayerInfoUI);
    }

    private void InitSinglePlayerInfoUI(List<CarView> players)
    {
        OBSystemUIPlayerInfo firstClickPlayerInfoUI = null;
        for (int i = 0; i < players.Count; ++i)
        {
            // The first three cars take right slots 0 to 2, and the rest take left slots at i - 3.
            // For example, car 4 goes to left slot 1.
            if (i < (MAX_PLAYER / 2))
            {
                _righPlayers[i].PlayerCar = players[i];
                _righPlayers[i].SetActive(true);

                if(i == 0)
                {
                    firstClickPlayerInfoUI = _righPlayers[i];
                }
            }
            else
            {
                _leftPlayers[i - MAX_PLAYER / 2].PlayerCar = players[i];
                _leftPlayers[i - MAX_PLAYER / 2].SetActive(true);
            }
        }

        OnUIPlayerInfoClick(firstClickPlayerInfoUI); 
    }

    public void InitPlayerInfoUI(List<CarView> players, bool isTeamRace,Action<CarView> onPlayerInfoClicked = null)
    {
        InitUI();
        // The callback is stored before the slots are filled, because filling ends with a
        // simulated click that already calls it.
        _onPlayerInfoClicked = onPlayerInfoClicked;
        
        if (isTeamRace)
        {
            InitTeamPlayerInfoUI(players);
        }
        else
        {
            InitSinglePlayerInfoUI(players);
        }
            
    }

    /// <summary>
    /// One player-list slot: its head image, name label, selection sprite and clickable background.
    /// </summary>
    public class OBSystemUIPlayerInfo
    {
        private CarView _playerCar;
        private GameObject _infoObject;
        private UITexture _playerHeadImage;
        private UILabel _playerName;
        private UISprite _selectedImage;
        private UISprite _playerHeadImageBG;

        private Action<OBSystemUIPlayerInfo> _clickCallback;
        private static Color SELECTED_COLOR = new Color(1,217f/255f,85f/255f,1);
        private static Color UNSELECT_COLOR = Color.white;

        public CarView PlayerCar
        {
            get
            {
                return _playerCar;
            }
            set
            {
                // Setting the car refreshes the slot's name and avatar from that car's room member
                // data.
                _playerCar = value;
                SetPlayerName(_playerCar.PlayerInfo.Info<RoomMember>().Player.PlayerName);
                SetPlayerHeadImage();
            }
        }

        public void Init(GameObject obj, Action<OBSystemUIPlayerInfo> clickCallback = null)
        {
            if(null != obj)
            {
                _infoObject = obj;
                _playerHeadImage = obj.transform.Find("PlayerHeadImg").GetComponent<UITexture>();
                _playerName = obj.transform.Find("PlayerName").GetComponent<UILabel>();
                _selectedImage = obj.transform.Find("PlayerHeadSelectedImg").GetComponent<UISprite>();
                _playerHeadImageBG = obj.transform.Find("PlayerHeadImgBG").GetComponent<UISprite>();
                _clickCallback = clickCallback;

                 // The click handler selects this slot and then calls back to the list, which
                 // clears the highlight on every other slot.
                 UIButton button = _playerHeadImageBG.GetComponent<UIButton>();
                NGUIEvent.AddClick(button, () =>
                {
                    SetSelected(true);

                    if(_clickCallback != null)
                    {
                        _clickCallback(this);
                    }

                });
            }
        }

        public void SetPlayerName(string name)
        {
            _playerName.text = name;
        }

        public string GetPlayerName()
        {
            return _playerName.text;
        }

        private void SetPlayerHeadImage()
        {
            AvatarUtil.GetAvatarTexture(_playerCar.PlayerInfo.Info<RoomMember>().Player.PlayerId, _playerCar.PlayerInfo.Info<RoomMember>().Player.Avatar, (SexType)_playerCar.PlayerInfo.Info<RoomMember>().Player.Sex, _playerHeadImage, true, false);
        }

        public void SetSelected(bool isSelected)
        {
            _selectedImage.gameObject.SetActive(isSelected);
            // Selection shows the highlight sprite and tints the name with SELECTED_COLOR;
            // otherwise the name is white.
            _playerName.color = isSelected ? SELECTED_COLOR : UNSELECT_COLOR;
        }

        public void SetActive(bool active)
        {
            _infoObject.SetActive(active);
        }

        public void SetTeamImage(RaceTeam team)
        {
            // Any team other than BLUE gets the second background sprite.
            if (team == RaceTeam.BLUE)
            {
                _playerHeadImageBG.spriteName = "RaceScene2_guanzhantouxiang_Background_Normal2";
            }
            else
            {
                _playerHeadImageBG.spriteName = "RaceScene2_guanzhantouxiang_Background_Normal3";
            }
        }
    }
}
