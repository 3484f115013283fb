//绑定类型
public enum FunctionType
{
    /// <summary>
    /// The values are explicit, running 0 to 15 in order.
    /// </summary>
    NONE=0,//无
    COMMON_CLICK=1,// 单击
    BUTTON_CLICK=2,// 按钮单击
    COMMON_PRESS=3,// 长按
    BUTTON_PRESS=4,// 按钮长按
    CHECKBOX_CHECK=5,// checkbox选择
    CHECKBOX_EX_CHECK=6,// checkbox带选中按钮
    INPUT_SUBMIT=7,// 输入框完成输入
    POPLIST_SELECTE=8,// 滚动选择窗口选择
    POPLIST_EX_SELECTED=9,// 带选中按钮的滚动选择窗口
    SLIDER_CHANGE=10,// 滑动条TouchUp
    ON_DRAG=11,// 拖拽按下
    ON_SELECTED=12,// 点亮
    DOUBLE_CLICK=13,// 双击
    TAB_SELECTED=14, //TAB控件
    DRAGONE = 15,
}
