/// <summary>
/// Bag (inventory) types as the server sends them; pet pieces are main type 4 items (sub types 50
/// and 51), so they come in the props bag, 4.
/// </summary>
public enum _ItemBagType
{
    PetPiece = 4,
}
