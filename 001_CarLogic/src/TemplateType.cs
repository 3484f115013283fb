/// <summary>
/// Template main types of items shown with a duration. UIItem gives Item as 3; nothing shows Vip's number, 8 is one no other main type uses.
/// </summary>
public enum TemplateType
{
    Item = 3,
    Vip = 8
}
