/// <summary>
/// Builds a cops-race mission from a randomly chosen CopsRaceMissionInfo, creating the class that
/// matches its MissionType and passing it the info's id, name, description, distance, condition and
/// exp. The three supported types are TimeLimit, HitLimit and UseGas. A null info yields null, and
/// an unsupported type logs a warning and also yields null, so callers must check the result.
/// </summary>
public static class CopsRaceMissionCreator
{
    public static CopsRaceMissionBase CreateMissionRandom()
    {
        CopsRaceMissionInfo info = CopsRaceMissionConfig.GetMissionRandom();

        return CreateMission(info);
    }

    private static CopsRaceMissionBase CreateMission(CopsRaceMissionInfo info)
    {
        CopsRaceMissionBase mission = null;
        if (null != info)
        {
            switch (info.MissionType)
            {
                case (CopsRaceMissionType.TimeLimit):
                    mission = new CopsRaceTimeLimitMission(info.Id, info.MissionName, info.MissionDesc, info.Distance, info.Condition, info.Exp);
                    break;
                case (CopsRaceMissionType.HitLimit):
                    mission = new CopsRaceHitLimitMission(info.Id, info.MissionName, info.MissionDesc, info.Distance, info.Condition, info.Exp);
                    break;
                case (CopsRaceMissionType.UseGas):
                    mission = new CopsRaceUseGasMission(info.Id, info.MissionName, info.MissionDesc, info.Distance, info.Condition, info.Exp);
                    break;
                default:
                    D.LogWarning("CopsRaceMissionCreator.CreateMission do not support mission type, " + info.MissionType);
                    break;
            }
        }

        return mission;
    }
}
