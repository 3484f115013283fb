/*
 * Reads the exclusive-animation table, turns each row's action string and clothes-id groups into
 * an ExclusiveAnimationInfo, and finds the first entry whose clothes requirement is met by a given
 * list of ids. Init clears and rebuilds the shared static list, so it must run before
 * TryGetAnimationInfo. The list is sorted by Id, so when several entries match, the lowest Id
 * wins.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

[TableFile(Name = "stationAction.bytes", PK = "Id")]
class AnimationsExclusiveConfigInfo : DBaseInfo {
    [TableColumn(Name = "id")]
    public int Id;
    [TableColumn(Name = "actionGroup")]
    public string Actions;
    [TableColumn(Name = "if")]
    public string ClothesIds;
}

public class ExclusiveAnimationInfo
{
    public int Id;
    public List<string> StandbyAnims = new List<string>();
    public List<string> RelaxAnims = new List<string>();
    public List<List<int>> ClothesIds = new List<List<int>>();

    /// <summary>
    /// True when at least one required group is wholly contained in ids, in any order; e.g. groups
    /// [[1,2],[5]] with ids [2,1,9] match on the first group. Null ids or no groups give false, and
    /// a group with more entries than ids is skipped without checking.
    /// </summary>
    public bool IsSatisfy(List<int> ids) {
        if (ids != null) {
            for (int jj = 0; jj < this.ClothesIds.Count; ++jj) {
                if (this.ClothesIds[jj].Count <= ids.Count) {
                    bool ok = true;
                    for (int ii = 0; ii < this.ClothesIds[jj].Count; ++ii) {
                        if (ids.Contains(this.ClothesIds[jj][ii]) == false) {
                            ok = false;
                            break;
                        }
                    }

                    if (ok) {
                        return ok;
                    }
                }
            }
        }
        return false;
    }
};
	
public static class AnimationsExclusiveConfig
{
    private static List<ExclusiveAnimationInfo> _animInfos = new List<ExclusiveAnimationInfo>();

    public static void Init()
    {
	    _animInfos.Clear();

    	List<AnimationsExclusiveConfigInfo> infos = TableReader.GetInfos<AnimationsExclusiveConfigInfo>();
        // Entries look like "station:a,b", "leisure:c" and "(1,2)"; \S+ stops at the first
        // whitespace, so anything after a space is dropped.
        Regex reStation = new Regex(@"station:(\S+)");
        Regex reRelax = new Regex(@"leisure:(\S+)");
        Regex reClothesIds = new Regex(@"\((\S+)\)");
        for (int ii = 0; ii < infos.Count; ++ii) {
            ExclusiveAnimationInfo ei = new ExclusiveAnimationInfo();
            ei.Id = infos[ii].Id;

            // Entries are split on ';'; e.g. "station:idle1,idle2;leisure:rest1" gives standby
            // [idle1, idle2] and relax [rest1].
            string[] anims = infos[ii].Actions.Split(';');
            for (int jj = 0; jj < anims.Length; ++jj) {
                if (reStation.IsMatch(anims[jj])) {
                    string actions = reStation.Match(anims[jj]).Groups[1].Value;
                    ei.StandbyAnims.AddRange(actions.Split(','));
                } else if (reRelax.IsMatch(anims[jj])) {
                    string actions = reRelax.Match(anims[jj]).Groups[1].Value;
                    ei.RelaxAnims.AddRange(actions.Split(','));
                } else {
                    DebugHelper.Assert(false, "专属动作配置表 stationAction.bytes 有误: Actions=" + infos[ii].Actions);
                    // A malformed action entry is skipped; the rest of the row is still read.
                    continue;
                }
            }

            string[] ids = infos[ii].ClothesIds.Split(';');
            for (int jj = 0; jj < ids.Length; ++jj) {
                if (reClothesIds.IsMatch(ids[jj])) {
                    string idString = reClothesIds.Match(ids[jj]).Groups[1].Value;
                    // int.Parse throws on a non-numeric id, which ends Init for all later rows.
                    int[] idInts = System.Array.ConvertAll<string, int>(idString.Split(','), int.Parse);
                    ei.ClothesIds.Add(new List<int>(idInts));
                } else {
                    DebugHelper.Assert(false, "专属动作配置表 stationAction.bytes 有误: ClothesIds=" + infos[ii].ClothesIds);
                }
            }

            _animInfos.Add(ei);
        }

        // Sorting here fixes the order that TryGetAnimationInfo scans.
        _animInfos.Sort((a, b) => a.Id.CompareTo(b.Id));
    }

    public static ExclusiveAnimationInfo TryGetAnimationInfo(List<int> clothesId)
    {
        // Returns the first entry that IsSatisfy accepts, or null when none does.
        for (int ii = 0; ii < _animInfos.Count; ++ii) {
            if (_animInfos[ii].IsSatisfy(clothesId)) {
                return _animInfos[ii];
            }
        }

        return null;
    }
};
