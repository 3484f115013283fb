/*
 * Debug menu that finds a player car and one other car in the scene, then lets the tester fire any
 * RaceItemId item from one at the other through the target's view. A toggle swaps which car acts
 * as user and which as target. A second panel samples RaceItemConfig.GetIdByRank many times and
 * shows, in a text box, the fraction of draws that landed on each item id for a given rank. The
 * last built item is kept so it can be broken from that panel.
 */
using UnityEngine;
using CarRaceLogic;
using CarLogic;
using System.Collections.Generic;
using System.Text;

public class ItemUseDemo : DemoBase
{
    CarView target;
    CarView user;
    /// <summary>
    /// Share of draws for each id, summed in fillRates and printed by fillString; initRates seeds
    /// ids 0 to 18 with zero.
    /// </summary>
    Dictionary<RaceItemId, float> rates = new Dictionary<RaceItemId, float>(15);
    /// <summary>
    /// When set, the target car uses the item on the user car instead.
    /// </summary>
    bool revert = false;
    string[] itemNames;
    Vector2 pos;
    string rank = "0";
    string rateEmuCount = "1000";
    string allRates = string.Empty;
    bool showRatePanel = false;
    RaceItemBase _currentItem = null;

    public ItemUseDemo(AbstractView v) : base(v)
    {
        itemNames = System.Enum.GetNames(typeof(RaceItemId));
        initRates();
        fillString();
    }

    protected override void drawMenu()
    {
        base.drawMenu();
        // The item and rate controls stay hidden until findCar has set both cars.
        if (target == null || user == null)
        {
            if (GUILayout.Button("Find Item User and Target"))
            {
                findCar();
            }
        }
        else
        {
            GUILayout.Box("User:" + user.name);
            GUILayout.Box("Target: " + target.name);
            revert = GUILayout.Toggle(revert, "Revert Target");
            showRatePanel = GUILayout.Toggle(showRatePanel, "ShowRates");
            GUILayout.BeginHorizontal();
            drawItemList();
            if (showRatePanel)
            {
                drawRateTest();
            }
            GUILayout.EndHorizontal();
        }
    }

    void drawRateTest()
    {
        GUILayout.BeginVertical();
        GUILayout.BeginHorizontal();
        rank = GUILayout.TextField(rank,GUILayout.Width(20));
        rateEmuCount = GUILayout.TextField(rateEmuCount, GUILayout.Width(80));
        if (GUILayout.Button("Emulate"))
        {
            fillRates();
        }

        if (GUILayout.Button("Hide/Show Self") && null != user)
        {
            user.gameObject.SetActive(!user.gameObject.activeSelf);
        }

        if (GUILayout.Button("Break") && _currentItem != null)
        {
            _currentItem.Break();
        }
        GUILayout.EndHorizontal();
        GUILayout.Box(allRates);
        GUILayout.EndVertical();
    }

    void drawItemList()
    {
        RaceItemId useItemId = RaceItemId.None;
        pos = GUILayout.BeginScrollView(pos, GUILayout.MaxHeight(360));
        // Starts at 1 and stops before the last name, so the first and last RaceItemId names get
        // no button.
        for (int i = 1; i < itemNames.Length - 1; i++)
        {
            string name = itemNames[i];
            if (GUILayout.Button(name))
            {
                useItemId = (RaceItemId)System.Enum.Parse(typeof(RaceItemId), name);
                // At most one item is chosen per frame, and it is used only after EndScrollView
                // closes the scroll group.
                break;
            }
        }
        GUILayout.EndScrollView();
        if (useItemId != RaceItemId.None)
        {
            useItem(useItemId);
        }
    }

    void useItem(RaceItemId id)
    {
        RaceItemBase item = RaceItemFactory.BuildItemById(id);
        // Stored even when the factory returns null, which leaves the Break button with nothing to
        // act on.
        _currentItem = item;
        if (item != null)
        {
            ItemParams args = new ItemParams(null, null, 0, null);
            if (revert)
            {
                // GetLayPosition takes the target's state first and the user's second, so the swap
                // is mirrored here.
                Vector3 pos = RaceItemFactory.GetLayPosition(id, user.carState, target.carState);
                args.position = pos;
                args.targets = new CarState[] { user.carState };
                args.user = target.carState;
            }
            else
            {
                Vector3 pos = RaceItemFactory.GetLayPosition (id, target.carState, user.carState);
                args.position = pos;
                args.targets = new CarState[] { target.carState };
                args.user = user.carState;
            }
            foreach(CarState cs in args.targets)
            {
                // Each target's view receives the item and its arguments; with the single target
                // built above this runs once.
                cs.view.ToggleItemAsTarget(item, args);
            }
        }
    }

    void findCar()
    {
        CarView[] cars = GameObject.FindSceneObjectsOfType(typeof(CarView)) as CarView[];
        if (cars != null)
        {
            foreach (CarView cv in cars)
            {
                // A later car of the same kind replaces an earlier one; the loop stops once both
                // are set.
                if (cv.CarPlayerType == PlayerType.Player)
                    user = cv;
                else
                    target = cv;
                if (target != null && user != null)
                    break;
            }
        }
    }

    void initRates()
    {
        rates.Clear();
        for(int i = 0 ; i < 19; i++)
            rates[(RaceItemId)i] = 0;
    }

    void fillString()
    {
        StringBuilder sb = new StringBuilder();
        foreach (RaceItemId key in rates.Keys)
            sb.Append(key).Append(" : ").Append(rates[key].ToString("f3")).AppendLine();
        allRates = sb.ToString();
    }

    void fillRates()
    {
        int count = 1000;
        int.TryParse(rateEmuCount, out count);
        int rank = 0;
        int.TryParse(this.rank, out rank);
        initRates();
        // Each draw adds 1/count, so a share is the fraction of draws: with count 1000, an id
        // drawn 250 times shows 0.250.
        float dt = 1f / count;
        D.Log("Count=" + count + " dt=" + dt.ToString("F3"));
        for (int i = 0; i < count; i++)
        {
            RaceItemId drawnId = RaceItemConfig.GetIdByRank(6, rank, false, false, false);
            float current;
            // TryGetValue leaves current at 0 for an id that initRates did not seed.
            rates.TryGetValue(drawnId, out current);
            rates[drawnId] = current + dt;
        }
        fillString();
    }


}
