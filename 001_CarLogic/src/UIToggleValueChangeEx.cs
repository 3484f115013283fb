/*
 * Passes the sibling UIToggle's current value to an assigned EventDelegate.
 */
using UnityEngine;

public class UIToggleValueChangeEx : MonoBehaviour
{

    public EventDelegate _delegateOnValueChange = null;
    private UIToggle _toggle = null;

    private void Awake()
    {
        _toggle = gameObject.GetComponent<UIToggle>();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void OnValueChange()
    {
        if (_delegateOnValueChange != null && _delegateOnValueChange.isValid)
        {
            // The toggle's boolean value goes into the delegate's first parameter before it
            // executes, so the target method receives it.
            EventDelegate.Parameter para = new EventDelegate.Parameter(_toggle.value);
            _delegateOnValueChange.parameters[0] = para;
            _delegateOnValueChange.Execute();
        }
    }
}
