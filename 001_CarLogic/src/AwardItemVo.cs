/// <summary>
/// Plain data for one award row, shown by AwardList and built by AwardMain.
/// </summary>
public class AwardItemVo
{
		public int type;
		public string icon = string.Empty;
		public string name = string.Empty;
		public CarLevelClass itemClass;
		public int score;
		public int days;
		public int count;
		
		public AwardItemVo(){
		}
}
