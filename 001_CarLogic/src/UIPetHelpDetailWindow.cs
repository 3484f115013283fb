/*
 * Declares an empty window that adds nothing to UIWindow.
 */
using UnityEngine;

public class UIPetHelpDetailWindow : UIWindow
{
}
