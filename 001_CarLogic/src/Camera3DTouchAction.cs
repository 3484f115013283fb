/*
 * Lazily created singleton holding three replaceable callbacks: one for a car model and its
 * position, one for an actor model and its position, and one for a collider object.
 */
using UnityEngine;
using System;

public class Camera3DTouchAction 
{
    private static Camera3DTouchAction instance;

    public static Camera3DTouchAction Instance
    {
        get 
        { 
            if (instance == null)
            {
                instance = new Camera3DTouchAction();
            }
            return Camera3DTouchAction.instance; 
        }
    }
   

    /// <summary>
    /// Each starts as an empty delegate, so invoking one before it is replaced does nothing.
    /// </summary>
    public System.Action<GameObject, Vector3> SetCarModel = delegate(GameObject car, Vector3 carPos) { };
    public System.Action<GameObject, Vector3> SetActorModel = delegate(GameObject actor, Vector3 actorPos) { };
    public System.Action<GameObject> SetColliderGameObject = delegate(GameObject obj) { };
}
