/// <summary>
/// Callback that takes one int package id and returns nothing.
/// </summary>
public delegate void DeleteMailOK_Delegate(int pkgId);
