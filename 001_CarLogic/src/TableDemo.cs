/*
 * Builds six rows from the TableItem prefab, each with its own UIHandler, so buttons in one row
 * affect only that row's label. Each handler is made current before its row is instantiated, so
 * the senders inside the prefab register with it when their Awake runs. The first three rows
 * dispatch clicks by sender name and the last three by sender Id. Both routes end in the same
 * handlers, which keep a counter in the label's UserData.
 */
using UnityEngine;

public class TableDemo : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        var prefab = Resources.Load(@"Public/Demos/TableItem");
        
        var count = 3;
        for (int i = 0; i < count; i++)
        {
            var h = new UIHandler();
            // The constructor only becomes current when no handler exists yet, so this explicit
            // call is needed for every row. Instantiate runs the new object's Awake before
            // returning, and each sender's Init reads UIHandler.Current, so this row's senders
            // land in h.
            h.SetAsCurrent();

            h.AddListener(onMessageByName);

            var go = Instantiate(prefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
        }

        // These rows route by Id instead of name. Id defaults to -1 on a sender, so the prefab's
        // buttons must carry Ids 0 and 1 or their clicks match neither case.
        for (int i = 0; i < count; i++)
        {
            var h = new UIHandler();
            h.SetAsCurrent();

            h.AddListener(onMessageById);

            var go = Instantiate(prefab) as GameObject;
            go.transform.parent = transform;
            go.transform.localScale = Vector3.one;
        }
    }

    private void onMessageByName(UIMessage msg)
    {
        switch (msg.Type)
        {
            case FunctionType.BUTTON_CLICK:
                switch (msg.Script.name)
                {
                    case "#TableButtonA":
                        onTableButtonAClick(msg.Script);
                        break;
                    case "#TableButtonB":
                        onTableButtonBClick(msg.Script);
                        break;
                }
                break;
        }
    }

    private void onMessageById(UIMessage msg)
    {
        switch (msg.Type)
        {
            case FunctionType.BUTTON_CLICK:
                switch (msg.Script.Id)
                {
                    case 0:
                        onTableButtonAClick(msg.Script);
                        break;
                    case 1:
                        onTableButtonBClick(msg.Script);
                        break;
                }
                break;
        }
    }

    private void onTableButtonAClick(UIMessageSender sender)
    {
        var handler = sender.Handler;
        // The lookup goes through the clicked button's own handler, so it finds the label in the
        // same row even though every row uses the name "#TableLabel".
        var script = handler.GetScriptByName("#TableLabel");
        if (script == null) return;

        var w = script.Widget;
        if (w)
        {
            // The count lives in the label sender's UserData and is shared by both buttons. The
            // first click only stores 0, so A shows "Changed 0" and then "Changed 1". A later B
            // click steps back to 0.
            int count = 0;
            if (script.UserData != null)
            {
                count = (int)script.UserData;
                ++count;
            }
            script.UserData = count;
            (w as UILabel).text = "Changed " + script.UserData;
        }
    }

    private void onTableButtonBClick(UIMessageSender sender)
    {
        var handler = sender.Handler;
        var script = handler.GetScriptByName("#TableLabel");
        if (script == null) return;

        var w = script.Widget;
        if (w)
        {
            // Same shared counter as the A button, but decremented. On a fresh label B shows
            // "Changed 0" and then "Changed -1".
            int count = 0;
            if (script.UserData != null)
            {
                count = (int)script.UserData;
                --count;
            }
            script.UserData = count;
            (w as UILabel).text = "Changed " + script.UserData;
        }
    }

}
