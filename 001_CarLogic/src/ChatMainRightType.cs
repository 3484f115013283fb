/// <summary>
/// Two states, with None at 0 and Face at 1.
/// </summary>
public enum ChatMainRightType
{
     None=0,
     Face
}
