/*
 * Inherits all behaviour from SceneGame unchanged; it adds no members.
 */
using UnityEngine;

public class SceneNewSign : SceneGame {
}
