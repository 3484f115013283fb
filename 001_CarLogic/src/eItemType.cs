/// <summary>
/// Item sub types in the order the expire list sorts them. Nothing shows their numbers; they are numbered in that order.
/// </summary>
public enum eItemType
{
    Clothing,
    Fire,
    NOS,
    Vehicle,
    Skill,
    TeamSkill,
    Egg,
    Pet
}
