using System.Collections.Generic;
using CarLogic;

/// <summary>
/// Item box odds of a normal race: for a field size and a rank, "ItemType:weight;..."
/// </summary>
[TableFile]
public class NormalItemRateConfig : DBaseInfo
{
	public int PlayerCount;
	public int Rank;
	public string ItemRates;
}

/// <summary>
/// Item box odds of a couple race, in the same form.
/// </summary>
[TableFile]
public class CoupleItemRateConfig : DBaseInfo
{
	public int PlayerCount;
	public int Rank;
	public string ItemRates;
}

/// <summary>
/// Draws the item an item box gives, weighted by the racer's rank: the last get the strongest.
/// </summary>
public static class RaceItemConfig
{
	class Rate
	{
		public int PlayerCount;
		public int Rank;
		public List<KeyValuePair<RaceItemId, float>> Items = new List<KeyValuePair<RaceItemId, float>>();
	}

	static List<Rate> normal = new List<Rate>();
	static List<Rate> couple = new List<Rate>();
	static System.Random random = new System.Random();

	static readonly RaceItemId[] defaultItems =
	{
		RaceItemId.GAS, RaceItemId.Banana, RaceItemId.ROCKET, RaceItemId.FOG, RaceItemId.Mine,
		RaceItemId.WaterFly, RaceItemId.Angel, RaceItemId.UFO, RaceItemId.Ink,
	};

	public static void InitItemConfig()
	{
		normal.Clear();
		couple.Clear();
		foreach (var row in TableReader.GetInfos<NormalItemRateConfig>())
			normal.Add(parse(row.PlayerCount, row.Rank, row.ItemRates));
		foreach (var row in TableReader.GetInfos<CoupleItemRateConfig>())
			couple.Add(parse(row.PlayerCount, row.Rank, row.ItemRates));
	}

	static Rate parse(int count, int rank, string text)
	{
		var rate = new Rate { PlayerCount = count, Rank = rank };
		foreach (var part in (text ?? string.Empty).Split(';'))
		{
			var kv = part.Split(':');
			float w;
			if (kv.Length == 2 && System.Enum.IsDefined(typeof(RaceItemId), kv[0]) && float.TryParse(kv[1], out w))
				rate.Items.Add(new KeyValuePair<RaceItemId, float>((RaceItemId)System.Enum.Parse(typeof(RaceItemId), kv[0]), w));
		}
		return rate;
	}

	/// <summary>
	/// The item for a racer at rank (0 first) among playerCount. Team races give no team-only
	/// items to single races, and the couple table is used in couple races.
	/// </summary>
	public static RaceItemId GetIdByRank(int playerCount, int rank, bool coupleRace, bool teamRace, bool isAI)
	{
		var list = coupleRace ? couple : normal;
		var rate = list.Find(r => r.PlayerCount == playerCount && r.Rank == rank);
		if (rate == null || rate.Items.Count == 0)
		{
			int n = defaultItems.Length;
			int stronger = playerCount > 1 ? rank * n / playerCount : 0;
			var id = defaultItems[(stronger + random.Next(n - stronger)) % n];
			return !teamRace && id == RaceItemId.GROUPGAS ? RaceItemId.GAS : id;
		}
		float total = 0;
		foreach (var kv in rate.Items)
			total += kv.Value;
		double pick = random.NextDouble() * total;
		foreach (var kv in rate.Items)
		{
			pick -= kv.Value;
			if (pick <= 0)
				return !teamRace && kv.Key == RaceItemId.GROUPGAS ? RaceItemId.GAS : kv.Key;
		}
		return rate.Items[rate.Items.Count - 1].Key;
	}
}
