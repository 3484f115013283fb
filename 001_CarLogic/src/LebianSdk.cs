// Stand-in for the in-app update SDK (not rebuilt): there is no update service, so no reply comes.
using System;

public static class LebianSdk
{
    public static void CheckUpdate(string param, Action<int> onResult) { }
}
