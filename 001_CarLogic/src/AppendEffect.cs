/*
 * Attaches a particle effect prefab to an NGUI widget and keeps it in step with the widget's depth
 * and the button's press scaling. Setup runs 0.1 s after Start: go() instantiates the prefab as a
 * child, walks up the parents to the nearest UIPanel to find the deepest widget for the clone's
 * RenderQueueUtilEx, collects every descendant of the clone, and hooks the press event of a
 * UIButtonScale on this object or its parent. Each press scales the start size of every particle
 * system by the button's pressed scale, and each release divides it back.
 */
using Assets.Scripts.Custom.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AppendEffect : MonoBehaviour
{
    public GameObject EffectPrefab = null;
    private GameObject clone = null;
    private GameObject button = null;

    /// <summary>
    /// Starts low so that the first widget found sets it. Depths are compared with &gt;=, so on a
    /// tie the widget higher in the hierarchy wins.
    /// </summary>
    private int highestDepth = -3000;
    private Vector3 pressedScale = Vector3.one;
    private List<GameObject> particleList = new List<GameObject>();

    void Start()
    {
        if (EffectPrefab == null)
        {
            D.LogError("Lack of EffectPrefab！-- " + this.gameObject.name);
            return;
        }
        StartCoroutine(SetBasicWidet());
    }

    IEnumerator SetBasicWidet()
    {
        yield return new WaitForSeconds(0.1f);
        go();
    }

    private void go()
    {
        // One of these NGUI components is required; without one, no effect is created and setup
        // stops.
        bool hasWidgetComponent = (this.gameObject.GetComponent<UISprite>() ||
            this.gameObject.GetComponent<UITexture>() ||
            this.gameObject.GetComponent<UILabel>() ||
            this.gameObject.GetComponent<UIWidget>());

        if (hasWidgetComponent)
            InitEffect();
        else
        {
            D.LogError("缺少UISprite、UITexture、UILabel其中一个");
            return;
        }
        // Order matters: the clone must exist before findBasicWiget and recursive use it.
        findBasicWiget(this.gameObject.transform);
        recursive(clone.gameObject);
        findUIButton();
    }
    


    void InitEffect()
    {
        // Placed at the local origin with unit scale under this object, so it follows the widget.
        clone = Instantiate(EffectPrefab, this.gameObject.transform.position, this.gameObject.transform.rotation) as GameObject;
        clone.transform.SetParent(this.gameObject.transform);
        clone.transform.localPosition = Vector3.zero;
        clone.transform.localScale = Vector3.one;
    }


    private void findUIButton()
    {
        if (this.gameObject.transform.GetComponent<UIButtonScale>())
            button = this.gameObject.transform.gameObject;
        else if (this.gameObject.transform.parent.GetComponent<UIButtonScale>())
            button = this.gameObject.transform.parent.gameObject;
        else
            D.Log("UIButtonScale cannot be found!");

        if (button != null)
        {
            // Assigns onPress on the button's UIEventListener, replacing any handler set there
            // before.
            UIEventListener.Get(button).onPress = onPress;
            pressedScale = button.GetComponent<UIButtonScale>().pressed;
		    
        }
    }

    void recursive(GameObject parentGameObject)
    {
        // Depth-first: every descendant at any level is added, not just the direct children.
        foreach (Transform child in parentGameObject.transform)
        {
            particleList.Add(child.gameObject);
            recursive(child.gameObject);
        }
    }

    private Transform findBasicWiget(Transform obj)
    {
        if (obj.GetComponent<UIPanel>())
            return obj;
        // Checks this object and then each parent up to, but not including, the first UIPanel; the
        // prefab must carry RenderQueueUtilEx, since the chosen widget is assigned to it.
        if (obj.gameObject.GetComponent<UIWidget>() && obj.gameObject.GetComponent<UIWidget>().depth >= highestDepth)
        {
            highestDepth = obj.gameObject.GetComponent<UIWidget>().depth;
            clone.GetComponent<RenderQueueUtilEx>().basicWidget = obj.gameObject.GetComponent<UIWidget>();
        }
        return findBasicWiget(obj.parent);
    }

    void onPress(GameObject button, bool isPress)
    {
        if (isPress)
        {
            foreach (GameObject particle in particleList)
            {
                if (particle.GetComponent<ParticleSystem>())
                {
                    particle.GetComponent<ParticleSystem>().Stop();
                    // Multiplying on press and dividing on release keep sizes paired: with
                    // pressed.x of 0.9, a start size of 1 becomes 0.9 and then 1 again. Stop and
                    // Play restart each system so that the new size applies.
                    particle.GetComponent<ParticleSystem>().startSize *= pressedScale.x;
                    particle.GetComponent<ParticleSystem>().Play();
                }
            }

        }
        else
        {
            foreach (GameObject particle in particleList)
            {
                if (particle.GetComponent<ParticleSystem>())
                {
                    particle.GetComponent<ParticleSystem>().Stop();
                    particle.GetComponent<ParticleSystem>().startSize /= pressedScale.x;
                    particle.GetComponent<ParticleSystem>().Play();
                }
            }
        }
    }
}
