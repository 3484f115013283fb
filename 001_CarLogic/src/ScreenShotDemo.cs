/*
 * Loads one car per testTex entry, using car path i+1 for entry i. On each load it places the car
 * 5 units further along x and has ScreenShot render it into testTex[i].
 */
using UnityEngine;

public class ScreenShotDemo : MonoBehaviour {
    public UITexture[] testTex;
	void Start () {
        for (int i = 0; i < testTex.Length;i++ )
            Singleton<ResourcesManager>.Instance.CreatBase(CarGenerate.GetCarPath(i + 1), LoadCar, i, true);
	}

    void LoadCar(BaseGenerate bg, object o)
    {
        int i = (int)o;
        bg.BaseObjectInstance.transform.position = GlobalDefines.carPos + new Vector3(i * 5, 0.5f, 0);
        bg.BaseObjectInstance.transform.rotation = Quaternion.Euler(GlobalDefines.carAng);
        Vector3 vec = new Vector3(i * 5, 0, 0);
        Singleton<ScreenShot>.Instance.ShowerTexture(testTex[i], false, vec);
    }
	
	void Update () {
	
	}
}
