/*
 * Integer constants for banner placement: 0 for absolute positioning and 1 through 9 for a
 * three-by-three grid, numbered row by row from the top left.
 */
namespace admob {
    /// <summary>
    /// AdPosition
    /// 可以指定Banner位置的枚举
    /// </summary>
    public class AdPosition {
        /// <summary>
        /// Zero stands apart from the grid values 1 through 9.
        /// </summary>
        public static readonly int ABSOLUTE = 0;

        /// <summary>
        ///  Banner滑动屏幕，移动到NxN的9个位置
        /// </summary>
        public static readonly int TOP_LEFT = 1;
        public static readonly int TOP_CENTER = 2;
        public static readonly int TOP_RIGHT = 3;
        public static readonly int MIDDLE_LEFT = 4;
        public static readonly int MIDDLE_CENTER = 5;
        public static readonly int MIDDLE_RIGHT = 6;
        public static readonly int BOTTOM_LEFT = 7;
        public static readonly int BOTTOM_CENTER = 8;
        public static readonly int BOTTOM_RIGHT = 9;
    }
}
