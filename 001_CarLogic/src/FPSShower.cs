using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帧率显示: frames per second and the debug lines others put in Messages, drawn at the top left.
/// </summary>
public class FPSShower : MonoBehaviour
{
    public static Dictionary<string, string> Messages = new Dictionary<string, string>();

    public float Interval = 1;

    float lastTime;
    int frames;
    float fps;

    void Update()
    {
        frames++;
        float now = Time.realtimeSinceStartup;
        if (now - lastTime >= Interval)
        {
            fps = frames / (now - lastTime);
            frames = 0;
            lastTime = now;
        }
    }

    void OnGUI()
    {
        var text = "FPS: " + fps.ToString("F1");
        foreach (var pair in Messages)
            text += "\n" + pair.Key + ": " + pair.Value;
        GUI.Label(new Rect(10, 10, 400, 300), text);
    }
}
