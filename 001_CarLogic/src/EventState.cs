/// <summary>
/// Finger motion stages numbered 0 to 6, from finger down through stationary end.
/// </summary>
public enum EventState
{
   Motion_FingerDown=0,
   Motion_FingerUp=1,
   Motion_Begin=2,
   Motion_Move=3,
   Motion_DragEnd=4,

   Motion_Stationary=5,
   Motion_StationaryEnd=6,
}
