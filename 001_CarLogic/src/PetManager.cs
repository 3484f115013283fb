using System;
using UnityEngine;

/// <summary>
/// Loads a pet model (the first of petRes) and wraps it in a PetView root scaled by resSize.
/// </summary>
public class PetManager
{
    public static readonly PetManager instance = new PetManager();

    public void SpawnPet(int id, string[] petRes, int[] skinOrModel, float resSize, Action<PetView, object> finishCallback, object obj, bool isRacing = false)
    {
        Singleton<ResourcesManager>.Instance.CreatBase(petRes[0], (bg, o) =>
        {
            PetView pet = new GameObject("Pet_" + id).AddComponent<PetView>();
            pet.Init(id, isRacing, bg, resSize);
            if (finishCallback != null)
            {
                finishCallback(pet, o);
            }
        }, obj);
    }
}
