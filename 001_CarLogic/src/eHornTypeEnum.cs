// Values of the hornType column of HornInfo: 1 big speaker, 2 super speaker (see UISpeakerWindow).
public enum eHornTypeEnum
{
    Word = 1,
    Spread = 2,
}
