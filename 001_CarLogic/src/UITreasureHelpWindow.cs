/*
 * Defines a help window that adds nothing beyond UIWindow.
 */
using UnityEngine;




public class UITreasureHelpWindow : UIWindow {
}
