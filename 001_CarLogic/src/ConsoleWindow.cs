/*
 * Lazily creates a single ConsoleWindow on its own GameObject that survives scene loads. Its log,
 * show and hide hooks do nothing.
 */
using UnityEngine;

public class ConsoleWindow : MonoBehaviour
{
    static ConsoleWindow _Instance = null;

    public static ConsoleWindow Instance
    {
        get
        {
            // The first access builds the object, and every later call reuses it.
            if (_Instance == null)
            {
                GameObject searchInScene = new GameObject("ConsoleWindow");
                _Instance = searchInScene.AddComponent<ConsoleWindow>();
                DontDestroyOnLoad(searchInScene);
            }
            return _Instance;
        }
    }

	void LogListener(string condition, string stackTrace, LogType type)
    {

    }

    public void Show()
    {
    }

    public void Hide()
    {
    }
}
