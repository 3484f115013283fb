/// <summary>
/// Item background classes (sprite itemClass_N); UIItem gives the mall props one as 3.
/// </summary>
public enum ItemClass
{
    PropsForMall = 3
}
