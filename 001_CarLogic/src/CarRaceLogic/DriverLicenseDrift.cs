/*
 * Drives a gas-collection lesson on top of the speed race manager. A full gas pickup points the
 * mouse hint at the first item button, and a per-frame check announces when the scraper is full.
 * Using the item hooks the gas item's break callback, and that break ends the lesson instead of
 * the finish line.
 */
using UnityEngine;
using CarLogic;
namespace CarRaceLogic
{
    public class DriverLicenseDrift : DriverLicenseSpeedRaceManager
    {
    	/// <summary>
    	/// Set after the first gas break so the lesson ends only once.
    	/// </summary>
    	private bool first;
    	
    	public DriverLicenseDrift()
    	    : base()
    	{
    	}
    
    	protected override void initData()
    	{
    	    base.initData();
    	    impl.initData();
    	    
    	    // Replaces the collect handler so a full gas bar also shows the pointer hint.
    	    OnCollectAGas = C5OnCollectAGas;
    	}
    
    	private void C5OnCollectAGas()
    	{
    	    base.onGasFull();
    	    GameObject button = uiManager.GetFirstItemButon();
    	    impl.ShowMouse(button);
    	}
    
    	public override void OnRevGameStart()
    	{
    	    base.OnRevGameStart();
    	    // Unsubscribing first keeps a repeated start from adding the handler twice.
    	    GameData.SelfCar.OnUpdate -= OnN2ScraperFull;
    	    GameData.SelfCar.OnUpdate += OnN2ScraperFull;
    	    // The toast waits for the QTE tip duration so the two hints do not overlap.
    	    GameData.SelfCar.CallDelay(() =>
    	    {
    	        Toast.MakeText(Singleton<UIText>.Instance.GetTextValue("DriverLicenseGasCollection"), 2f, ToastMark.correct);
    	    }, RaceManager.CurRaceMgr.UIManager.QTETipPanel.QteDuration);
    	}
    
    	private void OnN2ScraperFull()
    	{
    	     float value = GameData.SelfCar.N2Scraper.ScrapeValue;
    	     if(value >= RaceDefines.MAX_GAS_VALUE)
    	     {
    	         Toast.MakeKeyText("DriverLicenseUseGasItem2");
    	         // Removing itself after the toast means it is shown only once.
    	         GameData.SelfCar.OnUpdate -= OnN2ScraperFull;
    	     }
    	}
    
    	protected override void onItemClick(int index)
    	{
    	    var items = GameData.SelfCar.carState.Items;
    	    if (index >= 0 && index < items.Count)
    	    {
    	        CommonGasItem gasItem = (items[0] as CommonGasItem);
    	        gasItem.BreakCallback = new System.Action<CommonGasItem>((CommonGasItem val) =>
    	        {
    	            if(!first)showTip();
    	            first= true;
    	        });
    	    }
    	    impl.HideMouse();
    	    base.onItemClick(index);
    	}
    
    	/// <summary>
    	/// Left empty so crossing the finish line does not end this lesson; showTip does.
    	/// </summary>
    	public override void OnReachEnd()
    	{
    	}
    
    	private void showTip()
    	{
    	    base.OnReachEnd();
    	}
    }
}
