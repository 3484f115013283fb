/*
 * Callback receiving a loaded texture with its index and template.
 */
using UnityEngine;

public delegate void IconLoadFunc(Texture texture, int index , int template);
