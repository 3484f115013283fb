/*
 * Manual test screen for ResourcesManager. Buttons create characters in default male clothes, or
 * cars from car path 5, and place each one a unit further along x as it loads. Loaded objects are
 * kept in lists so they can be destroyed oldest first. Other buttons drop references and call
 * Resources.UnloadUnusedAssets, show or hide the loading UI, or run ResourcesManager.Init.
 */
using UnityEngine;
using System.Collections.Generic;
using CarRaceLogic;

public class ResourcesDemo : MonoBehaviour
{	
    bool isCreateActor = true ;
    bool isCreateCar = true ;

    void Start()
    {
        time = Time.time;
    }

    void Update()
    {
        if (Time.time - time > .5f)
        {
            time = Time.time;
        }
    }
	
    void OnGUI ()
    {	
        if ( GUI.Button(new Rect(0,0,200,50), "add gameobject") )
        {
            Singleton<ResourcesManager>.Instance.Character(ChangeClothesLogic.GetDefaultClothes(SexType.male), loadCharacter);
        }
        if(GUI.Button(new Rect(0, 50 , 200 , 50) , "destory gameobject") && cgList != null)
        {
            if(cgList.Count > 0)
            {
                // The oldest loaded character is destroyed first, then removed from the list.
                cgList[0].OnDestory();
                cgList.Remove(cgList[0]);
            }
            else
            {
                D.Log("list count is zero");
            }
        }
        if(GUI.Button(new Rect(0 , 100  , 200 , 50) , "release gameObject"))
        {
            // Field cg is never assigned in this class, so this call and the car one below are
            // skipped unless it gets set elsewhere.
            if (cg != null) cg.OnDestory();
            Resources.UnloadUnusedAssets();
        }
        if(GUI.Button(new Rect(0 , 150 , 200, 50) , "Resources release"))
        {
            // Dropping the reference before UnloadUnusedAssets lets Unity free assets that nothing
            // else references.
            cg = null;
            Resources.UnloadUnusedAssets();
        }
        if (GUI.Button(new Rect(200, 0, 200, 50), "loadingShow"))
        {
             Loading.ShowSimple(); ;
        }
        if (GUI.Button(new Rect(200 , 50 , 200 , 50) , "loadingHide"))
        {
            Loading.DismissSimple();
        }
        if(GUI.Button(new Rect(200 , 100, 200 , 50) , "load ResourceManager"))
        {
            Singleton<ResourcesManager>.Instance.Init();
        }

        if (GUI.Button(new Rect(400, 0, 200, 50), "createCar"))
        {

            Singleton<ResourcesManager>.Instance.CreatBase(CarGenerate.GetCarPath(5), loadCar); ;
        }
        // Same oldest-first destroy and removal as for characters, applied to the car list.
        if (GUI.Button(new Rect(400, 50, 200, 50), "destory car") && bgList != null)
        {
            if (bgList.Count > 0)
            {
                bgList[0].OnDestory();
                bgList.Remove(bgList[0]);
            }
            else
            {
                D.Log("list count is zero");
            }
        }
        if (GUI.Button(new Rect(400, 100, 200, 50), "releaseCar"))
        {
            if (bg != null) bg.OnDestory();
            Resources.UnloadUnusedAssets();
        }
        if (GUI.Button(new Rect(400, 150, 200, 50), "Resource release"))
        {
            bg = null;
            Resources.UnloadUnusedAssets();
        }
        if (GUI.Button(new Rect(600, 0, 200, 50), " destory 1"))
        {
            // Destroys the second loaded character; unlike the button above, it does not remove
            // the character from cgList.
            cgList[1].OnDestory();
        }
        if (GUI.Button(new Rect(600, 50, 200, 50), " destory 2"))
        {
            cgList[2].OnDestory();
        }
        GUI.Label(new Rect(1000, 50, 200, 50), show.ToString());
    }

    void loadCharacter(CharacterGenerate cg,object o)
    {        
        // actorNum and carNum are static, so positions keep counting up across instances of this
        // component: the first character ever loaded sits at x 0, the next at x 1.
        cg.BaseObjectInstance.transform.position = new Vector3(ResourcesDemo.actorNum, 0, 0);
        cgList.Add(cg);
        ResourcesDemo.actorNum ++;
    }

    void loadCar(BaseGenerate bg , object o)
    {
        // Runs as the load callback; the new car is placed at x = carNum before the counter
        // increments.
        bg.BaseObjectInstance.transform.position = new Vector3(carNum , 0 ,0 );
        bgList.Add(bg);
        ResourcesDemo.carNum ++;
    }
    static int carNum = 0 ;
    static int actorNum = 0 ;

    float time;
    int fps;
    int show;

    CharacterGenerate cg ;
    List<CharacterGenerate> cgList = new List<CharacterGenerate> () ;

    BaseGenerate bg ;
    List<BaseGenerate> bgList = new List<BaseGenerate> () ;
}
