/*
 * Skeleton animation contract exposing three bone-update events and a LateUpdate call.
 */
using UnityEngine;

public interface ISkeletonAnimation
{
    event UpdateBonesDelegate UpdateLocal;
    event UpdateBonesDelegate UpdateWorld;
    event UpdateBonesDelegate UpdateComplete;
    void LateUpdate();
}
