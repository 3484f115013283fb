/*
 * Plain holder for a PVE character view's UI handler, its GameObject, and lists of node and lock
 * handlers and objects; it contains no logic.
 */
using System.Collections.Generic;
using UnityEngine;

public class PVECharacterUI
{
    public UIHandler handler = null;

    public GameObject characterGo = null;

    public List<UIHandler> nodeHandler = new List<UIHandler>();

    public List<UIHandler> lockHandler = new List<UIHandler>();

    public List<GameObject> nodeGo = new List<GameObject>();

    public List<GameObject> lockGo = new List<GameObject>();
}
