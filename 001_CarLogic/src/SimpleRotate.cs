using UnityEngine;

/// <summary>
/// Turns the object's local rotation from From to To over Duration seconds, again and again.
/// </summary>
public class SimpleRotate : MonoBehaviour
{
    public float Duration = 1f;
    public Vector3 From;
    public Vector3 To;

    private float time;

    void Update()
    {
        time = Mathf.Repeat(time + Time.deltaTime, Duration);
        transform.localEulerAngles = Vector3.Lerp(From, To, time / Duration);
    }
}
