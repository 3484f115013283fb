/*
 * Attaches a fast shadow receiver mesh to a view that has a Projector, when the active race path
 * manager supplies a shadow mesh tree. The receiver prefab loads asynchronously. The callback
 * configures it, clones it at the track's parent transform, limits the projector to that mesh, and
 * sets the view's release handler to destroy the clone.
 */
using FastShadowReceiver;
using UnityEngine;

public static class FastShadowSetter
{
    const string ReceiverPrefabPath = "Custom/Race/Prefabs/misc/FastShadowMesh";

    public static void SetupFastShadow(AbstractView view)
    {
        var manager = RacePathManager.ActiveInstance;
        var projector = view.gameObject.GetComponentInChildren<Projector>();
        if(manager != null && manager.ShadowMeshTree != null && projector != null)
        {
            UIPrefabAssetBundleLoader.AsyncLoadUIPrefab(ReceiverPrefabPath, delegate(GameObject mesh, object userData)
            {
                if(mesh == null)
                {
                    D.LogError("FastShadow的Prefab没找到");
                    return ;
                }
                // The load finishes later, so the manager or view may have been destroyed by then.
                // Unity's null check catches this, and the setup is abandoned.
                if(manager == null)
                {
                    return ;
                }
                if(view == null)
                {
                    return;
                }

                var parent = manager.transform.parent;
                var meshshadow = mesh.GetComponent<MeshShadowReceiver>();
                // These fields are set on the loaded prefab before Instantiate, so the clone
                // copies them.
                meshshadow.meshTree = manager.ShadowMeshTree as MeshTreeBase;
                meshshadow.meshTransform = parent;
                meshshadow.unityProjector = projector;

                var meshInstance = Object.Instantiate(mesh);
                meshInstance.name = view.gameObject.name + " FastShadowMesh";
                var shadowmesh = meshInstance.GetComponent<MeshShadowReceiver>();
                var meshTransform = shadowmesh.transform;
                // The clone matches the parent's position, rotation and scale, which lines it up
                // with the mesh tree's transform.
                meshTransform.position = parent.position;
                meshTransform.rotation = parent.rotation;
                meshTransform.localScale = parent.localScale;

                // The mask inverts the FastShadowMesh layer bit, so the projector ignores every
                // other layer and draws only onto the receiver mesh.
                projector.ignoreLayers = ~LayerMask.GetMask("FastShadowMesh");

                // Plain assignment replaces any handler the view already had. Releasing the view
                // destroys the cloned mesh unless it is already gone.
                view.OnRelease = delegate
                {
                    if(meshInstance != null)
                    {
                        Object.Destroy(meshInstance);
                    }
                };


            }, null, false, false);

    
        }

    }
}
