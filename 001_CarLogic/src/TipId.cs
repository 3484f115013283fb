/// <summary>
/// Tutorial step numbers by tutorial, named m_<tutorial>_<step>; the value is the step.
/// </summary>
public static class TipId
{
    /// <summary>
    /// Values repeat across tutorials: m_diaGamble_9, m_goldGamble_9 and m_pve_9 are all 9, so a
    /// constant only identifies a step when it is compared within its own tutorial.
    /// </summary>
    public const int m_diaGamble_1 = 1;
    public const int m_diaGamble_3 = 3;
    public const int m_diaGamble_9 = 9;
    public const int m_diaGamble_10 = 10;
    public const int m_diaGamble_15 = 15;
    public const int m_diaGamble_16 = 16;
    public const int m_diaGamble_17 = 17;
    public const int m_goldGamble_1 = 1;
    public const int m_goldGamble_9 = 9;
    public const int m_goldGamble_10 = 10;
    public const int m_goldGamble_11 = 11;
    public const int m_goldGamble_12 = 12;
    public const int m_goldGamble_13 = 13;
    /// <summary>
    /// The pve steps run from 6 to 17 and then jump to 30; only the listed steps have constants.
    /// </summary>
    public const int m_pve_6 = 6;
    public const int m_pve_7 = 7;
    public const int m_pve_8 = 8;
    public const int m_pve_9 = 9;
    public const int m_pve_10 = 10;
    public const int m_pve_11 = 11;
    public const int m_pve_12 = 12;
    public const int m_pve_13 = 13;
    public const int m_pve_14 = 14;
    public const int m_pve_15 = 15;
    public const int m_pve_16 = 16;
    public const int m_pve_17 = 17;
    public const int m_pve_30 = 30;
    /// <summary>
    /// The chapter steps are counted separately from the m_pve steps.
    /// </summary>
    public const int m_pveChapter_1 = 1;
    public const int m_pveChapter_3 = 3;
}
