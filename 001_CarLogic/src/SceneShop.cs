/// <summary>
/// Shop scene whose subId packs two values: subId / 1000 becomes Itemid and subId % 1000 picks the
/// mall scene, so 12003 gives Itemid 12 and scene 3.
/// </summary>
public class SceneShop : SceneGame
{
	public static bool isFromBackPack;

	public static int Itemid = 0;

	public static int DebrisShopId;

	public override void OnEnter(UnityEngine.GameObject obj)
	{
		base.OnEnter(obj);
		Itemid = subId / 1000;
		if (ShoppingMallControl.Instance != null)
		{
			ShoppingMallControl.Instance.LoadScene(subId % 1000);
		}
	}

	public override void OnExit()
	{
		base.OnExit();
	}
}
