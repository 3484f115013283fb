/// <summary>
/// Pet shop kinds: Pet 0 and PetProp 1.
/// </summary>
public enum SHOP_Pet_TYPE
{
    Pet ,
    PetProp ,
}
