/*
 * Fills the player-id label and binds three clickable child labels, found by name, to handlers
 * that each open a fixed external page with Application.OpenURL.
 */
using UnityEngine;

public class UIAlwaysTopBar : UIBehaviour
{
    private UIEventTrigger _labCustomerService;
    private UIEventTrigger _labQGroup;
    private UIEventTrigger _labBBS;
    private UILabel _playerId;

    public override void OnInit()
    {
        _playerId            = transform.Find<UILabel>("Name");
        // Only SDK builds show the login ID; any other build shows a fixed text in its place.
        _playerId.text       = EnvUtil.IsSdk() ? TencentLoginInfo.Instrance.ID : ("看什么看，你用的不是sdk包！");
        _labCustomerService  = transform.Find<UIEventTrigger>("Phone");
        _labQGroup           = transform.Find<UIEventTrigger>("QGroup");
        _labBBS              = transform.Find<UIEventTrigger>("BBS");
        
        // Handlers are attached only here, so the links do nothing until OnInit has run.
        AddEventTriggerClick(_labCustomerService, OnButtonCustomerService);
        AddEventTriggerClick(_labQGroup, OnButtonQGroup);
        AddEventTriggerClick(_labBBS, OnButtonBBS);
    }

    public void OnButtonCustomerService()
    {
        Application.OpenURL("http://support.example/kchat/31632?from=%E5%9C%A8%E7%BA%BF%E6%94%AF%E6%8C%81");
    }

    public void OnButtonQGroup()
    {
        Application.OpenURL("https://jq.qq.com/?_wv=1027&k=5Lt1TgW");
    }

    public void OnButtonBBS()
    {
        Application.OpenURL("https://buluo.qq.com/p/barindex.html?bid=344120");
    }
}
