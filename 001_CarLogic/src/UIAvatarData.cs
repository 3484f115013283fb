/*
 * Holds an avatar string and player id on a GameObject.
 */
using UnityEngine;

public class UIAvatarData : MonoBehaviour
{
    public string Avatar;

    public int PlayerId;
}
