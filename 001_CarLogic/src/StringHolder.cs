/*
 * Asset type that stores an array of strings for serialization.
 */
using UnityEngine;

public class StringHolder : ScriptableObject
{
    public string[] content;
}
