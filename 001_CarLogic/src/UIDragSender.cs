/*
 * Tells taps from drags by comparing the screen positions at press and at release. A move of more
 * than 10 pixels on either axis sends DRAGONE with the displacement and makes OnClick drop the
 * click. Short moves produce a normal COMMON_CLICK. COMMON_PRESS is always sent while the
 * component is enabled.
 */
using UnityEngine;

public class UIDragSender : UIMessageSender
{
    Vector2 pressPos;
    Vector2 releasePos = new Vector2();

    protected override void OnClick()
    {
        // Reads releasePos as recorded when the release was handled in OnPress. A press at
        // (100,200) released at (105,215) has dy 15 > 10, so no click is sent.
        if (Mathf.Abs(releasePos.x - pressPos.x) > 10 ||  Mathf.Abs(releasePos.y - pressPos.y) > 10)
        {
            return;
        }
        this.lastClick = Time.time;

        var msg = new UIMessage(this);
        msg.Type = FunctionType.COMMON_CLICK;
        handler.HandleMessage(msg);
    }

    protected override void OnPress(bool isPressed)
    {
        if (this.enabled)
        {
            var msg = new UIMessage(this);
            msg.Type = FunctionType.COMMON_PRESS;
            msg.ExtraData = isPressed;

            if (isPressed)
            {
                // Uses the mouse when there are no touches, otherwise the first touch. If the
                // touch array is empty, the previous position is kept.
                if (Input.touchCount <= 0)
                {
                    pressPos = Input.mousePosition;
                }
                else
                {
                    var tou = Input.touches;
                    if (tou.Length > 0)
                    {
                        pressPos = tou[0].position;
                    }
                }
            }
            else
            {
                if (Input.touchCount <= 0)
                {
                    releasePos = Input.mousePosition;
                }
                else
                {
                    var tou = Input.touches;
                    if (tou.Length > 0)
                    {
                        releasePos = tou[0].position;
                    }
                }

                // The same 10-pixel test as OnClick. For the (100,200) to (105,215) example,
                // DRAGONE carries (5,15), and it is sent before the release's COMMON_PRESS
                // message.
                if (Mathf.Abs(releasePos.x - pressPos.x) > 10 ||  Mathf.Abs(releasePos.y - pressPos.y) > 10)
                {
                    D.Log("in");
                    Vector2 dragp = releasePos - pressPos;
                    Drag(dragp);
                }
            }
            handler.HandleMessage(msg);
        }
    }

    private void Drag(Vector2 v)
    {
        var msg = new UIMessage(this);
        msg.Type = FunctionType.DRAGONE;
        msg.ExtraData = v;
        handler.HandleMessage(msg);
    }
}
