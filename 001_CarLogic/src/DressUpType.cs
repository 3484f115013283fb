public enum DressUpType : int
{
    /// <summary>
    /// DressUpFloat is 9, then DressUpFacepiece is forced to 11, so 10 is unnamed and
    /// DressUpShoulderFly becomes 12.
    /// </summary>
    None = -1,
    All = 0,
    DressUpClothes,
    DressUpClothesUp,
    DressUpClothesLow,
    DressUpShoes,
    DressUpHair,
    DressUpFace,
    DressUpWing,
    DressUpJew,
    DressUpFloat,
    DressUpFacepiece = 11,
    DressUpShoulderFly,
    WeaponPartners,     // value not shown by callers: last, as AnimationPlayer walks up to it
}
