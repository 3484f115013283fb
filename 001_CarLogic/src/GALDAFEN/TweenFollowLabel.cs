/*
 * Keeps this object placed beside an NGUI label. Update watches the label's text, and only when
 * the text changes does it recompute this transform's local position from the label's position and
 * width plus Offset. It also runs in edit mode.
 */
using UnityEngine;

namespace GALDAFEN
{
    [ExecuteInEditMode]
    public class TweenFollowLabel : MonoBehaviour
    {
        public UILabel Target;
        public Vector2 Offset = Vector2.zero;
        public UIWidget.Pivot Pivot = UIWidget.Pivot.Left;

        public string lastText = string.Empty;

        void Awake()
        {
            // The starting text is recorded here, so the first Update does not move the object.
            if (Target != null)
                this.lastText = Target.text;
        }

        void Update()
        {
            if (Target == null)
                return;

            if (this.lastText != Target.text)
            {
                UpdatePosition();
                this.lastText = Target.text;
            }
        }

        private void UpdatePosition()
        {
            float TargetWidth = Target.relativeSize.x * Target.transform.localScale.x;

            Vector3 TargetPos = Target.transform.localPosition;

            Vector3 pos = this.transform.localPosition;

            // Only a right-pivoted label combined with a Left Pivot here is handled; in every
            // other case the position is written back unchanged. Example: label at x 200, width
            // 120, Offset.x 5 gives x 85.
            if (Target.pivot == UIWidget.Pivot.Right && Pivot == UIWidget.Pivot.Left)
            {
                pos.x = Offset.x + TargetPos.x - TargetWidth;
                pos.y = Offset.y + TargetPos.y;
            }

            this.transform.localPosition = pos;
        }
    }
}
