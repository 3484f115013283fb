/// <summary>
/// Turns UICamera clicks into clicks on one collider. While playing it listens to UICamera.onClick,
/// casts a ray from the current touch through the set camera against only the collider's layer, and
/// invokes AcClick when CheckCollider is hit first. Play and Stop switch listening, and OnEnable
/// and OnDisable keep the subscription matched to the enabled state.
/// </summary>
public class FingerColliderClick : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    public UnityEngine.Collider CheckCollider;
    public CarAnimationController CarAnimController;

    public System.Action AcClick;

    protected bool _isPlaying = false;

    public bool IsPlaying
    {
        get
        {
            return _isPlaying;
        }
    }

    protected UnityEngine.Camera _camera;

    public void SetCamera(UnityEngine.Camera cam)
    {
        _camera = cam;
    }

    protected void AddEvent()
    {
        // Removing before adding keeps one subscription when Play is called twice or OnEnable
        // follows Play.
        UICamera.onClick -= UICameraClick;
        UICamera.onClick += UICameraClick;
    }

    protected void RemoveEvent()
    {
        UICamera.onClick -= UICameraClick;
    }

    public void Play()
    {
        _isPlaying = true;
        AddEvent();
    }

    public void Stop()
    {
        _isPlaying = false;
        RemoveEvent();
    }

    public void OnEnable()
    {
        if (_isPlaying)
        {
            AddEvent();
        }
    }

    public void OnDisable()
    {
        RemoveEvent();
    }

    /// <summary>
    /// The clicked object passed in is ignored; only the ray decides.
    /// </summary>
    public void UICameraClick(UnityEngine.GameObject go)
    {
        if (_camera == null)
            return;

        if (CheckCollider == null)
            return;

        UnityEngine.Vector2 vec = UICamera.currentTouch.pos;
        UnityEngine.Ray ray = _camera.ScreenPointToRay(new UnityEngine.Vector3(vec.x, vec.y, 0f));
        // Masking to the collider's own layer keeps colliders on other layers from blocking the
        // hit.
        var mask = UnityEngine.LayerMask.GetMask(UnityEngine.LayerMask.LayerToName(CheckCollider.gameObject.layer));
        UnityEngine.RaycastHit hit;
        if (UnityEngine.Physics.Raycast(ray, out hit, UnityEngine.Mathf.Infinity, mask))
        {
            if (hit.collider == CheckCollider)
            {
                if (AcClick != null)
                {
                    AcClick();
                }
            }
        }
    }
}
