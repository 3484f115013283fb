// Stand-in for the QuickSDK channel plug-in (not rebuilt): keeps the role info the game reports; no channel config is set.
namespace quicksdk
{
    public class GameRoleInfo
    {
        public string serverName;
        public string serverID;
        public string gameRoleName;
        public string gameRoleID;
        public string gameRoleBalance;
        public string vipLevel;
        public string gameRoleLevel;
        public string partyName;
        public string roleCreateTime;
        public string gameRoleGender;
        public string partyId;
        public string partyRoleId;
        public string partyRoleName;
    }

    public class QuickSDK
    {
        static readonly QuickSDK instance = new QuickSDK();

        public static QuickSDK getInstance()
        {
            return instance;
        }

        public GameRoleInfo RoleInfo { get; private set; }

        public void createRole(GameRoleInfo info) { RoleInfo = info; }
        public void enterGame(GameRoleInfo info) { RoleInfo = info; }
        public void updateRole(GameRoleInfo info) { RoleInfo = info; }
    }

    public class QuickSDKImp
    {
        static readonly QuickSDKImp instance = new QuickSDKImp();

        public static QuickSDKImp getInstance()
        {
            return instance;
        }

        // No channel package is installed, so there is no channel config and no channel type.
        public string getConfigValue(string key)
        {
            return null;
        }

        public int channelType()
        {
            return 0;
        }
    }
}
