namespace HttpCore
{
    /// <summary>
    /// Reachability as the download queue checks it, read from the device's network type.
    /// </summary>
    public static class SystemInfoUtil
    {
        public enum NetworkType
        {
            NOT_REACHABLE,
            REACHABLE,
        }

        public static NetworkType GetNetworkType()
        {
            global::NetworkType type = global::SystemInfoUtil.GetNetworkType();
            return type == global::NetworkType.Monet || type == global::NetworkType.WiFi ? NetworkType.REACHABLE : NetworkType.NOT_REACHABLE;
        }
    }
}
