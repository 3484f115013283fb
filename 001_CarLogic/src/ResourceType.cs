/*
 * Resource categories; Type_None is last, so a default of 0 reads as Type_Panel.
 */
using UnityEngine;

public enum ResourceType
{
    Type_Panel,
    Type_Atlas,
    Type_Texture,
    Type_Mat,
	Type_Effect,
    Type_DressUp,
    Type_CarGenerate,
    Type_None,
}
