/*
 * Forces one render queue onto the materials of each Renderer and particle-system Renderer under
 * this GameObject. In the editor, Update keeps reapplying it to shared materials. In play mode,
 * Start applies it to per-renderer material instances and, with RunOnce, disables the component so
 * Update stops.
 */
using UnityEngine;

namespace Assets.Scripts.Custom.Utils
{
    [ExecuteInEditMode]
    public class RenderQueueUtil : MonoBehaviour
    {
        public int RenderQueue = 3000;
        public bool RunOnce = true;

        void Start()
        {
            SetMeshRenderQueue(RenderQueue);
            SetParticleSystemRenderQueue(RenderQueue);
            // Outside play mode, RunOnce has no effect and Update keeps reapplying the queue.
            if (Application.isPlaying && RunOnce)
            {
                this.enabled = false;
            }
        }

        void Update()
        {
            SetMeshRenderQueue(RenderQueue);
            SetParticleSystemRenderQueue(RenderQueue);
        }

        private void SetMeshRenderQueue(int queue)
        {
            Renderer[] renders = this.gameObject.GetComponentsInChildren<Renderer>();
            foreach (Renderer render in renders)
            {
                SetRenderQueue(render, queue);
            }
        }

        private void SetParticleSystemRenderQueue(int queue)
        {
            ParticleSystem[] particles = this.gameObject.GetComponentsInChildren<ParticleSystem>();
            foreach (ParticleSystem prt in particles)
            {
                SetRenderQueue((prt.GetComponent(typeof(Renderer))) as Renderer, queue);
            }
        }

        /// <summary>
        /// In play mode, reading Renderer.material gives this renderer its own material instance,
        /// so other objects keep their queue. In edit mode, the shared material asset itself is
        /// changed.
        /// </summary>
        private void SetRenderQueue(Renderer render, int queue)
        {
            if (Application.isPlaying)
            {
                if (render.material != null)
                {
                    render.material.renderQueue = queue;
                }
            }
            else
            {
                if (render.sharedMaterial != null)
                {
                    render.sharedMaterial.renderQueue = queue;
                }
            }
        }
    }
}
