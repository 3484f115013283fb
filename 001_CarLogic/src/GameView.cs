/*
 * Abstract view base that requires every subclass to report its scene id.
 */
using UnityEngine;

/// <summary>
/// 需继承的基类渲染域对象
/// </summary>
public abstract class GameView: AbstractView
{
    public abstract SceneId sceneId { get; }

    public override void OnDestroy()
    {
      base.OnDestroy();
    }
}
