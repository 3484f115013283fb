/*
 * Scene class for character creation that adds nothing to SceneGame.
 */
using UnityEngine;

public class CreateRoleGameScene : SceneGame
{
}
