using com.nucleus.P1.PVDZ.client;

/// <summary>
/// Empty placeholder with no members.
/// </summary>
public class OptionSendData {}
