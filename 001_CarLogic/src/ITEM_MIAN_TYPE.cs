/// <summary>
/// Main item types the VIP show dresses on its model. ROLE is the dress type; nothing shows WINGS' number, so it
/// takes one past the known main types.
/// </summary>
public enum ITEM_MIAN_TYPE
{
    ROLE = ItemMainType.DRESS,
    WINGS = 10
}
