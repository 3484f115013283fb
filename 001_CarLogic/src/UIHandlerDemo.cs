/*
 * Shows the UIHandler flow on a single screen. It logs its lifecycle callbacks, listens to
 * UIHandler.Current from Start until OnDestroy, and reacts to messages by sender name. A click on
 * "#ToggleButton" sets "#NameLabel". Slider changes write the slider value into "#SliderLabel".
 * Input submits copy the input text into "#NameLabel".
 */
using UnityEngine;

public class UIHandlerDemo : MonoBehaviour {

    UIHandler handler;
	
	void Start () {

        // The handler is stored so OnDestroy removes the listener from the same instance, even if
        // another handler has become current since.
        handler = UIHandler.Current;
        handler.AddListener(onMessage);

        D.LogWarning("Start");
	}

	void OnDestroy () {

        handler.RemoveListener(onMessage);

        D.LogWarning("Ondestroy");
	}

    void Awake()
    {
        D.LogWarning("Awake");
    }

    void OnEnable()
    {
        D.LogWarning("OnEnable");
    }

    void OnDisable()
    {
        D.LogWarning("OnDisable");
    }

    void onMessage(UIMessage msg)
    {
        switch (msg.Type)
        {
            case FunctionType.COMMON_CLICK:
                D.Log("COMMON_CLICK at " + msg.Script.name);
                break;
            case FunctionType.BUTTON_CLICK:
                if (msg.Script.name.Equals("#ToggleButton"))
                {
                    // Lookups go through UIHandler.Current at message time, not the stored
                    // handler, so they reach whichever handler is current then.
                    var w = UIHandler.Current.GetWidgetByName("#NameLabel");
                    if (w)
                    {
                        (w as UILabel).text = "123456";
                    }
                    else
                    {
                        D.LogWarning("Null Widget.");
                    }

                    // Logs only when the sender has a cached UIButton.
                    var btn = (msg.Script as UIButtonSender).Button;
                    if (btn)
                    {
                        D.Log("Button");
                    }
                }
                else if (msg.Script.name.Equals("#imgButton"))
                {
                    D.Log("ImageButton click");
                }
                else
                {
                    D.Log("Button_Click at " + msg.Script.name);
                }
                break;
            case FunctionType.SLIDER_CHANGE:
                // The label is found by name. Its text is then set from the sending slider's
                // sliderValue, so a value of 0.5 shows "0.5".
                var l = UIHandler.Current.GetWidgetByName<UILabel>("#SliderLabel");
                if (l)
                {
                    var script = msg.Script as UISliderSender;
                    var sli = script.Slider;
                    if (sli)
                    {
                        l.text = sli.sliderValue.ToString();
                    }
                }
                break;
            case FunctionType.INPUT_SUBMIT:
                var l2 = UIHandler.Current.GetWidgetByName<UILabel>("#NameLabel");
                if (l2)
                {
                    // Reads the text from the sender's UIInput, not from the message's ExtraData
                    // payload.
                    var script = msg.Script as UIInputSender;
                    l2.text = script.InputBox.text;
                }
                else
                {
                    D.LogWarning("Null Widget.");
                }
                break;
        }
    }
}
