/*
 * Sets the render queue on cached renderers and particle renderers, either to a fixed basicQueue
 * or offset from the final render queue of basicWidget's draw call. The renderer lists are
 * gathered once, on the first Start or OnEnable. Each Update works out the target queue and writes
 * it only when it differs from lastQueue. It also records whether the widget's queue is known yet,
 * so runOnce can stop further work in play mode.
 */
using UnityEngine;

namespace Assets.Scripts.Custom.Utils
{
    [ExecuteInEditMode]
    public class RenderQueueUtilEx : MonoBehaviour
    {
        [Header("注意! BaseWidget 必须是 UISprite / UITexture / UILabel")]
        public UIWidget basicWidget;

        [SerializeField]
        private int basicQueue = 0;

        [SerializeField]
        private UIWidget refWidget1;
        [SerializeField]
        private int refQueue1 = 0;

        [SerializeField]
        private UIWidget refWidget2;
        [SerializeField]
        private int refQueue2 = 0;

        public bool runOnce = false;
        public bool IncludeChildren = true;
        public bool isUseAbsoluteQueue = false;
        public bool ModifySharedMaterial = false;

        public int offsetQueue = 1;
        public int lastQueue = 3000;
        public RenderType renderType = 0;

        private int quitCounter = 0;
        private bool hadDone = false;

        /// <summary>
        /// These are filled by OnInit only, so renderers and particle systems added afterwards are
        /// not picked up.
        /// </summary>
        Renderer[] renders;
        ParticleSystem[] particles;

        bool mInit = false;
        void Start()
        {
            OnInit();
        }
        void OnInit()
        {
            if (mInit) return;
            // The guard keeps the initialisation below from repeating when the component is disabled
            // and enabled again.
            mInit = true;
            hadDone = false;
            // -1 makes the first Update write the queue, unless the computed value is itself -1.
            this.lastQueue = -1;
            if (IncludeChildren)
            {
                // Passing true includes inactive children, so objects switched on later are
                // already in the cached arrays.
                renders = this.gameObject.GetComponentsInChildren<Renderer>(true);
                particles = this.gameObject.GetComponentsInChildren<ParticleSystem>(true);
            }
            else
            {
                renders = this.gameObject.GetComponents<Renderer>();
                particles = this.gameObject.GetComponents<ParticleSystem>();
            }
        }
        void OnEnable()
        {
            OnInit();
        }

        void Update()
        {
            // With runOnce in play mode, no Update runs once the queue has been resolved.
            if (hadDone && runOnce && Application.isPlaying) return;

            // This local shadows the offsetQueue field. With isUseAbsoluteQueue set, or with no
            // widget or draw call yet, the target is basicQueue unchanged.
            int offsetQueue = this.basicQueue;

            if (!isUseAbsoluteQueue && this.basicWidget != null && this.basicWidget.drawCall != null)
            {
                this.quitCounter = 0;
                // basicQueue is overwritten with the widget's queue, so the serialized value is
                // replaced and becomes the fallback if the draw call later goes away.
                this.basicQueue = this.basicWidget.drawCall.finalRenderQueue;

                // A widget draw call at 3005 with an offset of 1 gives 3006.
                // An offset of 1 counts as -1 unless renderType is positive.
                offsetQueue = basicQueue + (this.renderType == RenderType.positive ? this.offsetQueue : -this.offsetQueue);
            }

            // Materials are touched only when the target changes. A widget queue that moves later
            // is followed on the next Update, unless runOnce has already stopped it.
            if (this.lastQueue != offsetQueue)
            {
                this.lastQueue = offsetQueue;
                SetMeshRenderQueue(this.lastQueue);
                SetParticleSystemRenderQueue(this.lastQueue);
            }

            // hadDone stays false only while relative mode is on, a widget is assigned, and its
            // draw call does not exist yet. This way runOnce waits for the widget's real queue
            // instead of stopping on basicQueue.
            hadDone = isUseAbsoluteQueue || this.basicWidget == null || this.basicWidget.drawCall != null;
        }

        private void SetMeshRenderQueue(int queue)
        {
            foreach (Renderer render in renders)
            {
                SetRenderQueue(render, queue);
            }
        }

        private void SetParticleSystemRenderQueue(int queue)
        {
            foreach (ParticleSystem prt in particles)
            {
                SetRenderQueue((prt.GetComponent(typeof(Renderer))) as Renderer, queue);
            }
        }

        /// <summary>
        /// In play mode, Renderer.materials returns per-renderer instances, so only this renderer
        /// changes. ModifySharedMaterial or edit mode writes the shared assets, which affects every
        /// renderer using them. Null material slots are skipped.
        /// </summary>
        private void SetRenderQueue(Renderer render, int queue)
        {
            if (Application.isPlaying)
            {
                if (ModifySharedMaterial == false)
                {
                    if (render.materials != null)
                    {
                        Material[] ms = render.materials;
                        for (int i = 0, k = ms.Length; i < k; i++)
                            if (ms[i] != null)
                                ms[i].renderQueue = queue;
                    }
                }
                else
                {
                    if (render.sharedMaterials != null)
                    {
                        Material[] ms = render.sharedMaterials;
                        for (int i = 0, k = ms.Length; i < k; i++)
                            if (ms[i] != null)
                                ms[i].renderQueue = queue;
                    }
                }
            }
            else
            {
                if (render.sharedMaterials != null)
                {
                    Material[] ms = render.sharedMaterials;
                    for (int i = 0, k = ms.Length; i < k; i++)
                        if (ms[i] != null)
                            ms[i].renderQueue = queue;
                }
            }
        }

        /// <summary>
        /// Copies the final queues of refWidget1 and refWidget2 into their serialized fields, where
        /// the inspector shows them. They do not feed into Update's calculation.
        /// </summary>
        private void RefWidgetTest()
        {
            if (this.refWidget1 != null && this.refWidget1.drawCall != null)
            {
                this.refQueue1 = this.refWidget1.drawCall.finalRenderQueue;
            }
            if (this.refWidget2 != null && this.refWidget2.drawCall != null)
            {
                this.refQueue2 = this.refWidget2.drawCall.finalRenderQueue;
            }
        }
    }
}
