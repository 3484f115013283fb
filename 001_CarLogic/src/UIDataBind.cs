/*
 * Attaches an arbitrary object, parameter, to a GameObject for other code to read.
 */
using UnityEngine;

public class UIDataBind : MonoBehaviour
{
    public object parameter;
}
