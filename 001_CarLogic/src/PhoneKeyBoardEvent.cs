/// <summary>
/// Keeps whether the phone's on-screen keyboard is up, as the keyboard show and hide events report it.
/// </summary>
public class PhoneKeyBoardEvent : Singleton<PhoneKeyBoardEvent>, IInit
{
    public bool KeyBoardShow { get; set; }

    public void Init()
    {
    }
}
