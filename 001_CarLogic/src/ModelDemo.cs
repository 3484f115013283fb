/*
 * A scene test harness for car models. OnGUI takes a numeric index, formats it into a resource
 * path and asks ResourcesManager to instantiate that prefab. The load callback stores the car's
 * CarState in self, and the remaining buttons drive that state's animations and view.
 */
using UnityEngine;
using System;
using CarLogic;
using CarRaceLogic;

[AddComponentMenu("Demo/ModelDemo")]
public class ModelDemo : MonoBehaviour
{
    CarState self;
    CarRaceLogic.SpeedRaceLoader loader = new CarRaceLogic.SpeedRaceLoader(new CarRaceLogic.RaceData(), null, null);
    /// <summary>
    /// D3 pads the index to three digits, so 7 becomes car#007.
    /// </summary>
    string carPath = "Custom/Race/Prefabs/car/car#{0:D3}";

    string carIndex = "0";
    
	// Use this for initialization
	void Start ()
	{
    }
    
    

    /// <summary>
    /// Because the buttons form an else-if chain, at most one action runs per GUI event. Every
    /// action except LoadCar is skipped until a car has loaded.
    /// </summary>
    void OnGUI()
    {
        carIndex = GUILayout.TextField(carIndex);

        if (GUILayout.Button("LoadCar"))
        {
            int index = 0;
            // Text that is not an integer is ignored and leaves the current car in place.
            if (Int32.TryParse(carIndex, out index) )
            {
                if (self != null)
                {
                    // The old car is destroyed before the new load starts, and self is replaced
                    // only when the callback runs.
                    Destroy(self.transform.gameObject);
                }
                loadCar(String.Format(carPath, index));
            }
        }
        else if (GUILayout.Button("LoadHuman"))
        {
            if (self != null)
            {
            }
        }
        else if (GUILayout.Button("UseItem"))
        {
            if (self != null)
            {
                self.view.PlayUseItem();
            }
        }
        else if (GUILayout.Button("Hspeed"))
        {
            if (self != null)
            {
                self.AnimationFlag = AnimStage.FYLManim;
            }
        }
        else if (GUILayout.Button("common"))
        {
            if (self != null)
            {
                self.AnimationFlag = AnimStage.IDLEanim;
            }
        }
        else if (GUILayout.Button("Win"))
        {
            if (self != null)
            {
                self.view.PlayWin();
            }
        }
        else if (GUILayout.Button("Lose"))
        {
            if (self != null)
            {
                self.view.PlayLose();
            }
        }
    }

    void loadCar(string name)
    {
        Singleton<ResourcesManager>.Instance.CreatBase(name, (obj, data) =>
        {
            // Only a prefab whose root has a CarView becomes self; any other object is left as it
            // is.
            CarView carView = obj.BaseObjectInstance.GetComponent<CarView>();
            if (carView != null)
            {
                self = carView.carState;
                self.CarPlayerType = PlayerType.Self;
                
                self.transform.localPosition = new Vector3(0, 0, 5);
                
                D.Log("Car Load finish.");
            }
        }, null, true, true, true);
    }
}
