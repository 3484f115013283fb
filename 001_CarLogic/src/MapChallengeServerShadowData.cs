/*
 * Caches the server's lists of uploaded shadow files for one map at a time, in two tables: Total
 * and Week. RequestShadowList fetches one list and, on success, replaces the matching table with
 * entries keyed by player id and map id. The Get methods then read only from that cache and make
 * no network call. UploadShadow sends a Total shadow and, on success, stores the same bytes in the
 * global MapRankData through SaveShadow. Other ranking types are ignored when listing and rejected
 * when uploading.
 */
using System.Collections.Generic;
using LitJson;

public class MapChallengeServerShadowData {
    public const char c_ShadowUploadSplit = ',';
    public const string c_ShadowUploadKey = "ShadowUpload";

    /// <summary>
    /// Keys are the player id and the map id as text joined by '_', e.g. player 12 on map 3 gives "12_3".
    /// </summary>
    Dictionary<string, ShadowFileInfo> totalShadow = new Dictionary<string, ShadowFileInfo>();
    Dictionary<string, ShadowFileInfo> weekShadow = new Dictionary<string, ShadowFileInfo>();

    public void RequestShadowList(ShadowRankingType shadowType, int mapId, System.Action<HttpStatus> callback) {
        // Only Total and Week have a table; any other type returns at once, and callback is never
        // invoked.
        if (shadowType != ShadowRankingType.Total &&
            shadowType != ShadowRankingType.Week) {
            return;
        }

        ShadowFileManager.GetServerShadowFileList(
            shadowType,
            mapId.ToString(),
            0,
            0,
            (status, dict) => {
                // On failure the table keeps its earlier entries, and callback still receives the
                // status.
                if (status == HttpStatus.Success) {
                    if (shadowType == ShadowRankingType.Total) {
                        // Clearing first means a table holds only the most recently fetched map,
                        // so GetShadow for any other map id then returns null.
                        this.totalShadow.Clear();
                        Parse(dict, mapId, ref this.totalShadow);
                    }
                    else {
                        this.weekShadow.Clear();
                        Parse(dict, mapId, ref this.weekShadow);
                    }
                }

                if (callback != null) {
                    callback(status);
                }
            });
    }

    private void Parse(Dictionary<int, ShadowFileInfo> dict, int mapId, ref Dictionary<string, ShadowFileInfo> ret) {
        var keys = new List<int>(dict.Keys);
        for (int i = 0, c = keys.Count; i < c; ++i) {
            int key = keys[i];
            // The separator keeps player 1 on map 23 ("1_23") and player 12 on map 3 ("12_3")
            // apart.
            string retKey = key.ToString() + "_" + mapId;
            // Add or overwrite: a repeated key keeps the later entry.
            if (!ret.ContainsKey(retKey)) {
                ret.Add(retKey, dict[key]);
            }
            else {
                ret[retKey] = dict[key];
            }
        }
    }


    /// <summary>
    /// Returns the live cached table, not a copy; any other type gives null.
    /// </summary>
    public Dictionary<string, ShadowFileInfo> GetShadowList(ShadowRankingType shadowType) {
        Dictionary<string, ShadowFileInfo> shadowList = null;
        if (shadowType == ShadowRankingType.Total) {
            shadowList = this.totalShadow;
        }
        else if (shadowType == ShadowRankingType.Week) {
            shadowList = this.weekShadow;
        }
        return shadowList;
    }

    public ShadowFileInfo GetShadow(ShadowRankingType shadowType, int mapId, int playerId) {
        Dictionary<string, ShadowFileInfo> shadowList = this.GetShadowList(shadowType);
        if (shadowList == null) {
            return null;
        }

        // Built exactly as in Parse, so player 12 on map 3 looks up "12_3".
        string key = playerId.ToString() + "_" + mapId;
        if (!shadowList.ContainsKey(key)) {
            return null;
        }

        return shadowList[key];
    }

    public ShadowStateType GetShadowState(ShadowRankingType shadowType, int mapId, int playerId) {
        ShadowFileInfo shadow = this.GetShadow(shadowType, mapId, playerId);
        // A missing entry and an inactive one both count as not uploaded.
        if (shadow == null || !shadow.Active) {
            return ShadowStateType.ShadowState_NoUpload;
        }
        else {
            return ShadowStateType.ShadowState_Same;
        }
    }

    public int GetShadowFileSize(ShadowRankingType shadowType, int mapId, int playerId) {
        ShadowFileInfo shadow = this.GetShadow(shadowType, mapId, playerId);
        // An unknown shadow reports a size of 0.
        if (shadow == null) {
            return 0;
        }
        return shadow.FileSize;
    }

    public void UploadShadow(ShadowRankingType shadowType,
                             int mapId,
                             int raceScore,
                             byte[] data,
                             HttpUtil.ProgressAction onUploadProgress,
                             System.Action<HttpStatus> callback) {
        // Only Total uploads are sent; any other type throws NotSupportedException.
        if (shadowType == ShadowRankingType.Total) {
            ShadowFileManager.UploadShadowBytes(
                shadowType,
                mapId,
                data,
                onUploadProgress,
                (st, byteData) => {
                    if (st == HttpStatus.Success) {
                        D.LogError("upload shadow success");
                        var mapRankData = CarRaceGlobal.GlobalData.Instance.MapRankData;
                        // The bytes passed in, not byteData, become MapRankData's last saved
                        // shadow; the SaveShadow result is not checked.
                        mapRankData.SaveShadow(ShadowRankingType.Total, data);
                    }
                    else {
                        D.LogError("upload shadow fail");
                    }

                    if (callback != null) {
                        callback(st);
                    }
                }
            );
        }
        else {
            throw new System.NotSupportedException("先咨询服务器同事是否出启了其它比赛类型上传");
        }
    }
}
