/*
 * A singleton that maps each ClothesIdentifier decoration slot to the name of the bone it attaches
 * to; bone holds the models' root bone name.
 */
using System.Collections.Generic;
using UnityEngine;

//相应装饰放上不同的挂点中
public class BoneDecoration : Singleton<BoneDecoration>,IInit
{
    //模型骨骼绑定为Bip001
    public const string bone = "Bip001";

    //新增装饰槽骨骼绑定
    public Dictionary<ClothesIdentifier, string> DecorationBone = new Dictionary<ClothesIdentifier, string>();
    
    /// <summary>
    /// Init must run only once, because Dictionary.Add throws on a duplicate key. Slots not listed
    /// here have no entry, so reading them with the indexer throws KeyNotFoundException.
    /// </summary>
    public void Init()
    {
        DecorationBone.Add(ClothesIdentifier.Arm, "arm");
        DecorationBone.Add(ClothesIdentifier.Back ,"pkback");
        DecorationBone.Add(ClothesIdentifier.Calf ,"calf");
        DecorationBone.Add(ClothesIdentifier.Effect ,"pkeffect");
        DecorationBone.Add(ClothesIdentifier.Eyes ,"pkeyes");
        DecorationBone.Add(ClothesIdentifier.Face ,"pkface");
        DecorationBone.Add(ClothesIdentifier.Float ,"pkfloat");
        DecorationBone.Add(ClothesIdentifier.Fly,"fly");
        DecorationBone.Add(ClothesIdentifier.HeadWear,"pkheadwear");
        DecorationBone.Add(ClothesIdentifier.Hold,"hold");
        DecorationBone.Add(ClothesIdentifier.Pet,"pkpet");
        DecorationBone.Add(ClothesIdentifier.Shoulder ,"shoulder");
        DecorationBone.Add(ClothesIdentifier.Tail ,"pktail");
        DecorationBone.Add(ClothesIdentifier.Waist ,"waist");

    }
}
