/*
 * Abstract base for gamepad readers that return the pressed keys as a ushort bitmask. It also
 * holds lazily created singletons of three concrete subclasses. Each accessor constructs its
 * instance once and calls Init before returning it, so Init runs exactly once per singleton.
 */
using UnityEngine;

// 手柄
public abstract class WelverenGamepad  
{

    /// <summary>
    /// One cached instance per subclass; null until its accessor is first read.
    /// </summary>
    private static NewGamePad _TheNewGamePad = null;
    private static FlydigiGamePad _TheFlydigiGamePad;
    private static InputGamepad _TheInputGamepad;

    /// <summary>
    /// 初始化
    /// </summary>
    protected abstract void Init();

    // 用组合键的方式取得输入类型
    public abstract ushort GetInputCommandType();
    
    public static NewGamePad TheNewGamePad
    {
        get
        {
            // lazy load
            if( _TheNewGamePad == null )
            {
                _TheNewGamePad = new NewGamePad();
                // Init is called here rather than in the constructor, so the subclass is fully
                // built before it runs.
                _TheNewGamePad.Init();
            }
            return _TheNewGamePad;
        }
    }
    public static FlydigiGamePad TheFlydigiGamePad
    {
        get
        {
            // lazy load
            if( _TheFlydigiGamePad == null )
            {
                _TheFlydigiGamePad = new FlydigiGamePad();
                _TheFlydigiGamePad.Init();
            }
            return _TheFlydigiGamePad;
        }
    }
    public static InputGamepad TheInputGamepad
    {
        get
        {
            // lazy load
            if( _TheInputGamepad == null )
            {
                _TheInputGamepad = new InputGamepad();
                _TheInputGamepad.Init();
            }
            return _TheInputGamepad;
        }
    }
}
