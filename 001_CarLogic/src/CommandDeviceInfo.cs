/*
 * Shows a snapshot of SystemInfo values as one block of text in a scroll view. The text is built
 * once in the constructor, so it reflects the device when the pane was created. Its height is
 * measured once, on the first draw.
 */
using System.Text;
using UnityEngine;

    /// <summary>
    /// 设备信息
    /// </summary>
    public class CommandDeviceInfo : CommandBase
    {
        GUIStyle style;
        Vector2 scrollPosition = Vector2.zero;
        GUIContent content = new GUIContent();
        /// <summary>
        /// A negative value means the height has not been measured yet.
        /// </summary>
        float textHeight = -1f;

        public CommandDeviceInfo()
        {
            var sb = new StringBuilder();
            sb.Append("Record Time : ");
            sb.AppendLine(System.DateTime.Now.ToString());

            // Each label ends with a line break, so its value sits on the next line; the device
            // type is written without a label.
            sb.Append("deviceModel : ").AppendLine();
            sb.AppendLine(SystemInfo.deviceModel);
            sb.Append("deviceName : ").AppendLine();
            sb.AppendLine(SystemInfo.deviceName);
            sb.Append("systemMemorySize : ").AppendLine();
            // The format appends a literal M to the megabyte count, so 4096 becomes "4096M".
            sb.AppendLine(SystemInfo.systemMemorySize.ToString("0M"));

            sb.Append("graphicsMemorySize : ").AppendLine();
            sb.AppendLine(SystemInfo.graphicsMemorySize.ToString("0M"));
            sb.AppendLine(SystemInfo.deviceType.ToString());
            sb.Append("deviceUniqueIdentifier : ").AppendLine();
            sb.AppendLine(SystemInfo.deviceUniqueIdentifier.ToString());
            sb.Append("graphicsDeviceName : ").AppendLine();
            sb.AppendLine(SystemInfo.graphicsDeviceName);
            sb.Append("graphicsDeviceVendor : ").AppendLine();
            sb.AppendLine(SystemInfo.graphicsDeviceVendor);
            sb.Append("graphicsDeviceVendorID : ").AppendLine();
            sb.AppendLine(SystemInfo.graphicsDeviceVendorID.ToString());
            sb.Append("graphicsDeviceVersion : ").AppendLine();
            sb.AppendLine(SystemInfo.graphicsDeviceVersion);

            sb.Append("processorType : ").AppendLine();
            sb.AppendLine(SystemInfo.processorType.ToString());
            sb.Append("processorCount : ").AppendLine();
            sb.AppendLine(SystemInfo.processorCount.ToString());
          
            content.text = sb.ToString();
        }

        public override string CommandName()
        {
            return "系统信息";
        }

        public override void OnDraw()
        {
            if (style == null)
            {
                // This is the skin's own box style, so changing its alignment affects other boxes
                // drawn with that skin.
                style = GUI.skin.GetStyle("box");
                style.alignment = TextAnchor.UpperLeft;
            }

            if (textHeight < 0)
            {
                // Measured at the right-side width of that moment and not again if that width
                // changes.
                textHeight = GUI.skin.label.CalcHeight(content, CommandPaneManager.s_RightSideWidth);
            }

            scrollPosition = GUILayout.BeginScrollView(scrollPosition);
            GUILayout.Label(
                content, 
                GUILayout.Width(CommandPaneManager.s_RightSideWidth),
                GUILayout.Height(textHeight));
            GUILayout.EndScrollView();
        }
    }
