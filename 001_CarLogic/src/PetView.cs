/*
 * Wraps a generated pet model. Init takes the generator's instance and puts it under this object
 * with zero offsets and a uniform scale, and later offsets move only that model. Destroying the
 * object, directly or through Release, hands the model back through the generator.
 */
using UnityEngine;

/// <summary>
/// A spawned pet: the root is placed by the caller, the model under it carries the pose offset
/// that PetPerformer sets.
/// </summary>
public class PetView : AbstractView
{
    private BaseGenerate _generate;
    private Transform _model;
    private int _id;
    private bool _isRacing;

    public int ID { get { return _id; } }
    public bool IsRacing { get { return _isRacing; } }
    public PetCfgVo CfgVo { get { return PetData.GetCfgPet(_id); } }
    /// <summary>
    /// Found again on each access; this and PosOffset need Init to have set the model first.
    /// </summary>
    public Animation Animation { get { return _model.GetComponentInChildren<Animation>(); } }
    public PetPerformer ThePetPerformer { get { return GetComponent<PetPerformer>(); } }

    public Vector3 PosOffset
    {
        get { return _model.localPosition; }
        set { _model.localPosition = value; }
    }

    public void Init(int id, bool isRacing, BaseGenerate generate, float size)
    {
        _id = id;
        _isRacing = isRacing;
        _generate = generate;
        _model = generate.BaseObjectInstance.transform;
        _model.parent = transform;
        _model.localPosition = Vector3.zero;
        _model.localRotation = Quaternion.identity;
        // size scales the model uniformly, so 2 doubles it on every axis while the root keeps its
        // own scale.
        _model.localScale = Vector3.one * size;
    }

    public void SetPosRotOffset(Vector3 pos, Vector3 rot)
    {
        _model.localPosition = pos;
        _model.localEulerAngles = rot;
    }

    public void Release()
    {
        Destroy(gameObject);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        if (_generate != null)
        {
            _generate.OnDestory(0);
        }
        _generate = null;
        Destroy(gameObject);
    }
}
