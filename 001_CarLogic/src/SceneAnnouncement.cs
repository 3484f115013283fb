/// <summary>
/// Opens the Announcement scene by pushing it through SceneManager.
/// </summary>
class SceneAnnouncement : SceneGame
{
    public static void createWindow()
    {
        Singleton<SceneManager>.Instance.PushScene(SceneId.Announcement, 0);
    }
}
