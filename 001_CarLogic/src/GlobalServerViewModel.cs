/*
 * Single shared store for the global rank list. OnResponseGlobalRankList replaces all the parallel
 * lists with the packet's lists, derives isVote from voteRegion, then calls callBackVoteNum
 * followed by callBackResponseGlobalRankList. Callers must check callBackVoteSuccess and the other
 * callbacks for null before invoking them.
 */
using System;
using System.Collections.Generic;

public class GlobalServerViewModel : Singleton<GlobalServerViewModel>, IInit
{

    public Action<int> callBackVoteNum;

    public Action callBackResponseGlobalRankList;

    public Action<bool> callBackVoteSuccess;
    
    /// <summary>
    /// These lists stay null until the first response arrives. Entries at the same index describe
    /// the same region.
    /// </summary>
    public List<int> regions;
    public List<string> icons;
    public List<string> names;
    public List<int> votes;
    public List<int> rankChange;

    public bool isVote = false;
    public int voteRegion = 0;
    public int voteNum = 0;

	#region IInit implementation

	public void Init ()
	{
		
	}
	#endregion

    public void OnResponseGlobalRankList(NetModule.NetPacket pack){
        var regions = pack.GetField<List<int>>("regions");
        var icons = pack.GetField<List<string>>("icons");
        var names = pack.GetField<List<string>>("names");
        var votes = pack.GetField<List<int>>("votes");
        var rankChanges = pack.GetField<List<int>>("rankChanges");
        var voteRegion = pack.GetField<int>("voteRegion");
        var voteNum = pack.GetField<int>("voteNum");

        this.regions = regions;
        this.icons = icons;
        this.names = names;
        this.votes = votes;
        this.rankChange = rankChanges;

        // A voteRegion of 0 means the player has not voted; any other value, such as 5, sets
        // isVote.
        this.isVote = voteRegion == 0 ? false : true;
        this.voteRegion = voteRegion;

        this.voteNum = voteNum;

        // The callbacks run only after every field has been assigned, so handlers read the
        // complete new data.
        if(callBackVoteNum != null){
            callBackVoteNum(voteNum);
        }

        if (callBackResponseGlobalRankList != null)
        {
            callBackResponseGlobalRankList();
        }


    }
}
