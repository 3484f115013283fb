/*
 * Scripts a defense lesson in which the player is handed a rocket at two fixed path nodes and is
 * then hit by a delayed auto-tracking missile. Item boxes are stripped when the path loads, and
 * the self car's node callback advances a progress counter that controls when each rocket is
 * given. The item-button and item-affect overrides hide the pointer hint once the player reacts or
 * the missile finishes.
 */
using UnityEngine;
using CarLogic;
namespace CarRaceLogic
{
    public class DriverLicenseDefense : DriverLicenseItemRaceManager
    {
    	/// <summary>
    	/// Lesson stage: 0 before the first rocket, 1 after Node_17, 2 after Node_7; it only moves
    	/// forward.
    	/// </summary>
    	byte progress;
    	
    	public DriverLicenseDefense()
    	    : base()
    	{
    	}
    
    	protected override void initData()
    	{
    	    base.initData();
    	}
    
    	public override void OnPathLoaded(GameObject path)
    	{
    	    // Boxes are removed before the base handles the path, so the only items in this lesson
    	    // are the scripted rockets.
    	    RemoveItemBoxes(path);
    	    base.OnPathLoaded(path);
    	}
    
    	public override void OnCarLoadFinish(CarView v)
    	{
    	    base.OnCarLoadFinish(v);
    	    if (v.CarPlayerType == PlayerType.SELF_PLAYER)
    	    {
    	        // Removing before adding keeps a single subscription if the car loads again.
    	        v.carState.CallBacks.OnPathNodeArrived -= OnPathNodeArrived;
    	        v.carState.CallBacks.OnPathNodeArrived += OnPathNodeArrived;
    	    }
    	}
    
    	void OnPathNodeArrived(RacePathNode node, bool enter)
    	{
    	    // Only exits from a node count; entries are ignored.
    	    if (!enter)
    	    {
    	        if (node.name == "Node_17" &&  progress == 0)
    	        {
    	            ToggleRocket();
    	            progress = 1;
    	        }
    	
    	        // Requires progress 1, so Node_7 grants a rocket only after Node_17 already has.
    	        if (node.name == "Node_7" && progress == 1)
    	        {
    	            ToggleRocket();
    	            progress = 2;
    	        }
    	    }
    	}
    
    	void ToggleRocket()
    	{
    	    GameData.SelfCar.AddItem(RaceItemFactory.BuildItemById(RaceItemId.ROCKET));
    	    OnItemBoxToggle(RaceItemId.ROCKET);
    	    GameObject button = UIManager.GetFirstItemButon();
    	    impl.ShowMouse(button);
    	    uiManager.ShowAttackedIcon(GameData.SelfCar.carState);
    	    Toast.MakeKeyText("DriverLicenseDefend");
    	    CarState target = GameData.SelfCar.carState;
    	    UIManager.ShowAttackedIcon(target);
    	    // Two seconds later the missile is fired with the self car as both source and target.
    	    Singleton<GlobalDelegate>.Instance.View.CallDelay(() =>
    	    {
    	        impl.ToggleItem(RaceItemId.AUTO_TRACKING_MISSILE, target, target);
    	    }, 2.0f);
    	}
    
    	
    	protected override void onItemButtonClick(int index)
    	{
    	    var items = GameData.SelfCar.carState.Items;
    	    if (index >= 0 && index < items.Count)
    	    {
    	        impl.HideMouse();
    	    }
    	    base.onItemButtonClick(index);
    	}
    	
    	protected override void onAffectByItem(RaceItemId id, CarState car, ItemCallbackType type, System.Object o)
    	{
    	    // The base never sees the missile's START_AFFECT event; every other event passes
    	    // through.
    	    if (id != RaceItemId.AUTO_TRACKING_MISSILE || type != ItemCallbackType.START_AFFECT)
    	    {
    	        base.onAffectByItem(id, car, type, o);
    	    }
    	
    	    if (id == RaceItemId.AUTO_TRACKING_MISSILE && type == ItemCallbackType.FINISH_AFFECT)
    	    {
    	        impl.HideMouse();
    	    }
    	}
    }
}
