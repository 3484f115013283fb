/*
 * Keeps a registry of spawned actor views, keyed by each view's Guid and also by player id when a
 * positive id is given. SpawnActor hands the work to CreateActor, which loads the character
 * through CharacterGenerate and adds an ActorView once loading is done. The finished actor is then
 * registered and passed to the caller's callback. DestroyActor removes an actor from both
 * dictionaries before destroying its game object. ActorView.OnDestroy calls back into
 * DestroyActor, so that second call finds no entry and only logs a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// Actor管理器
/// </summary>
public class ActorManager : Singleton<ActorManager>, IInit
{
    private AbstractView view;
    private Dictionary<int, ActorView> _dicIDActors = new Dictionary<int, ActorView>();
    private Dictionary<Guid, ActorView> _dicAllActors = new Dictionary<Guid, ActorView>();

    public void Init()
    {
        view = Singleton<GlobalDelegate>.Instance.View;
    }

    /// <summary>
    /// Does no work when no callback is given. A positive playerID that is already registered
    /// returns that actor at once. Zero or negative ids are never cached, so each such call builds
    /// a new actor.
    /// </summary>
    public void SpawnActor(SexType sex, string[] dresses, Action<ActorView, object> finishCallback, object obj, bool isRacing = false, int playerID = -1)
    {
        if (finishCallback == null)
        {
            return;
        }

        // 判断是否已经创建了
        if (playerID > 0 && _dicIDActors.ContainsKey(playerID) && finishCallback != null)
        {
            finishCallback(_dicIDActors[playerID], obj);
            return;
        }

        // 创建需要时间，一般会在创建途中会更改资源列表的
        string[] newDresses = new string[dresses.Length];
        // The copy is what CreateActor passes by ref to SetupDefaultClothes, so the caller's array
        // keeps its entries.
        Array.Copy(dresses, newDresses, dresses.Length);
        CreateActor(sex, newDresses, isRacing, (actor) =>
        {
            // Checked again after loading, because another spawn for the same playerID may have
            // finished first; the new instance is then destroyed and the registered one is
            // returned instead.
            if (playerID > 0 && _dicIDActors.ContainsKey(playerID))
            {
                UnityEngine.Object.Destroy(actor.gameObject);
                finishCallback(_dicIDActors[playerID], obj);
                return;
            }
            _dicAllActors.Add(actor.UniqueID, actor);
            if (playerID > 0)
            {
                // The same player id spawned twice before loading finished is resolved above.
                _dicIDActors.Add(playerID, actor);
            }
            if (finishCallback != null)
            {
                finishCallback(actor, obj);
            }
        });
    }

    public void DestroyActor(int playerId)
    {
        if (_dicIDActors.ContainsKey(playerId))
        {
            DestroyActor(_dicIDActors[playerId].UniqueID);
        }
    }

    public void DestroyActor(Guid id)
    {
        if (!_dicAllActors.ContainsKey(id))
        {
            D.LogWarning("找不到Actor : " + id);
            return;
        }

        ActorView av = _dicAllActors[id];
        _dicAllActors.Remove(id);
        // Only the first entry pointing at this actor is removed. The loop breaks right after
        // Remove, because continuing to enumerate a dictionary changed inside foreach would throw.
        foreach (KeyValuePair<int, ActorView> pair in _dicIDActors)
        {
            if (ReferenceEquals(pair.Value, av))
            {
                _dicIDActors.Remove(pair.Key);
                break;
            }
        }

        // A stored view whose Unity object is already destroyed compares equal to null, so in that
        // case only the dictionary entries are cleared.
        if (av == null)
        {
            return;
        }
        
        UnityEngine.Object.Destroy(av.gameObject);
        av = null;
    }

    public ActorView GetActor(Guid id)
    {
        if (_dicAllActors.ContainsKey(id))
        {
            return _dicAllActors[id];
        }
        return null;
    }
    public ActorView GetActor(int playerId)
    {
        if (_dicIDActors.ContainsKey(playerId))
        {
            return _dicIDActors[playerId];
        }
        return null;
    }

    /// <summary>
    /// Returns a snapshot array, which is empty rather than null when nothing is registered, so
    /// callers can iterate it while actors are being destroyed.
    /// </summary>
    public ActorView[] GetActorList()
    {
        if (_dicAllActors.Count <= 0)
        {
            return new ActorView[0];
        }

        ActorView[] avs = new ActorView[_dicAllActors.Count];
        _dicAllActors.Values.CopyTo(avs, 0);
        return avs;
    }

    /// <summary>
    /// Resolves the skeleton path and fills default clothes into the array before the generator
    /// starts loading; the ActorView is added only in the IsDoneEx callback.
    /// </summary>
    private void CreateActor(SexType sex, string[] dress, bool isRacing, Action<ActorView> finishCallback)
    {
        string bonePath = ChangeClothesLogic.GetBonePath(sex, isRacing);
        ChangeClothesLogic.SetupDefaultClothes(sex, ref dress);
        CharacterGenerate actorGenerate = new CharacterGenerate(bonePath, dress);
        actorGenerate.IsDoneEx(() =>
        {
            ActorView av = actorGenerate.BaseObjectInstance.AddComponent<ActorView>();
            av.Init(sex, isRacing, actorGenerate);
            if (finishCallback != null)
            {
                finishCallback(av);
            }
        });
    }
}
