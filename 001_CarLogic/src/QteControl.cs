/*
 * An editor-only QTE input aid. When this car's QTE special begins, it adds a per-frame handler
 * that sets TransQTEok on a left click or Up Arrow, and the handler removes itself after 5
 * seconds.
 */
using System;
using CarLogic;
using UnityEngine;

public class QteControl : MonoBehaviour 
{
    CarView selfCar = null;

	// Use this for initialization
	void Start () 
    {
        selfCar = this.gameObject.GetComponent<CarView>();
        if (selfCar != null)
        {
            // Subscribes only when a CarView sits on the same GameObject.
            selfCar.carState.CallBacks.OnSpecialCallback += OnSelfTriggerSpecial;
        }
	}
	
	// Update is called once per frame
	void Update () 
    {

	}

    void OnSelfTriggerSpecial(CarState car, SpecialTriggerBase sp, SpecialCallback type)
    {
        // Does nothing outside the Windows and macOS editors.
        if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor) {
            return;
        }
        if (sp.Type == SpecialType.QTE && type == SpecialCallback.OnBegin)
        {
            float startTime = Time.time ;
            // The handler is declared before it is assigned, so the lambda can unsubscribe itself.
            Action spUpdate = null;
            spUpdate = () =>
            {
                if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.UpArrow))
                {
                    car.TransQTEok = 1;
                }
                if (Time.time - startTime > 5f)
                {
                    car.view.OnUpdate -= spUpdate;
                }
                return;
            };
            car.view.OnUpdate += spUpdate;
        }
    }
}
