/// <summary>
/// Saved steps of the first-recharge prompt (FocusId.RechargeFocus): End marks it confirmed, past the start step 0.
/// </summary>
public enum RechargeFocusTipFlags
{
    End = 1
}
