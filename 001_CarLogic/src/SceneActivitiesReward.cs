/*
 * A scene type that adds nothing to SceneGame's behavior.
 */
using UnityEngine;

public class SceneActivitiesReward : SceneGame
{
}
