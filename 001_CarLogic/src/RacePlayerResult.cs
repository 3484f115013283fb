/// <summary>
/// Base per-player race result and its mode-specific subclasses. The base holds shared fields for
/// time, experience, gold, integral, honor and pet, plus an untyped info object that callers attach
/// and read back by type.
/// </summary>
public class RacePlayerResult
{
    #region Members

    private object info;

    public uint PlayerId;
    public int Rank;
    public uint TimeCost;
    public uint BaseExp;
    public uint AddExp;
    public uint BaseGold;
    public uint AddGold;
    public uint BaseIntegral;
    public uint AddIntegral;
    public uint BaseHonor;
    public uint AddHonor;
    public uint BasePet;
    public uint AddPet;
    public byte breakRecord;
    public uint beforeIntgeral;
    public uint afterIntgeral;

    #endregion

    #region Public

    public RacePlayerResult() {
    }

    /// <summary>
    /// Stores any object, including null, replacing whatever was attached before.
    /// </summary>
    public void SetInfo(object o) {
        this.info = o;
    }

    /// <summary>
    /// Uses an as-cast, so it returns null when nothing is attached or the attached object isn't a
    /// T.
    /// </summary>
    public T Info<T>() where T : class {
        return info as T;
    }

    #endregion
}

public class SeasonRacePlayerResult : RacePlayerResult {
    public int AddPoint;
    public byte WinningStreak;

    public uint beforeRank;
    public uint afterRank;

    public SeasonRacePlayerResult() {

    }
}

public class CoupleRacePlayerResult : RacePlayerResult {
    public uint TotalTacit;
    public CoupleRacePlayerResult() {

    }
}

public class ChamponRacePlayerResult : RacePlayerResult
{
    public int score_before;
    public int score_diff;
    public int sec_diff;
    public int score_sec_diff;
    public byte title1;
    public byte title2;
    public byte end_win_streak;
    public int strength_score;
    public int strength_score_diff;
    /// <summary>
    /// Redeclares breakRecord and hides the base field, so which one is read depends on the
    /// reference's static type.
    /// </summary>
    public byte breakRecord;

    public ChamponRacePlayerResult()
    {
    }
}

public class CopsRacePlayerResult : RacePlayerResult
{
    /// <summary>
    /// Declared as an int, but the cops parser fills it from a single byte.
    /// </summary>
    public int wantedLevel;

    public CopsRacePlayerResult()
    {

    }
}
