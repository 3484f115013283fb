/// <summary>
/// Shows one chat message as a preview that cannot be tapped. UpdateContent removes the old
/// children, builds the new item under this transform, then disables the box colliders found
/// beneath it.
/// </summary>
public class ChatMiniContent : UnityEngine.MonoBehaviour
{
    public void Clear()
    {
        for (int i = 0; i < this.transform.childCount; ++i)
        {
            // Destroy only takes effect at the end of the frame, so childCount stays fixed while
            // this loop runs.
            UnityEngine.GameObject.Destroy(this.transform.GetChild(i).gameObject);
        }
    }

    public void UpdateContent(string msg)
    {
        Clear();
        Chat_MsgItemGenerator_Simple.Generate(true, false, msg, this.transform, "item");

        UnityEngine.BoxCollider[] cols = this.transform.GetComponentsInChildren<UnityEngine.BoxCollider>();
        foreach (UnityEngine.Collider col in cols)
        {
            col.enabled = false;
        }
    }
}
