// Stand-in for the Fast Shadow Receiver asset (not rebuilt): receivers keep the mesh tree, transform and projector set on them.
using UnityEngine;

namespace FastShadowReceiver
{
    public struct ClipPlanes
    {
    }

    public abstract class MeshTreeBase : ScriptableObject
    {
    }

    public class MeshShadowReceiver : MonoBehaviour
    {
        public MeshTreeBase meshTree;
        public Transform meshTransform;
        public Projector unityProjector;
    }
}
