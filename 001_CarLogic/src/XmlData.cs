/// <summary>
/// Groups fixed string names, such as "dict" and "itemTemplateList", as constants so callers share
/// one spelling of each.
/// </summary>
public class XmlData
{
    public const string Node2 = "dict";

    public const string ItemTemplateList = "itemTemplateList";

    public const string DeviceUpgradeInfoNode = "deviceUpgradeInfoNode";

    public const string StarUpgradeInfoNode = "starUpgradeInfoNode";

    public const string CarUpgradeInfoNode = "carUpgradeInfoNode";

    public const string StarRateScoreNode = "factorGrade";

    public const string DeviceAddNode = "deviceAdd";

    public const string BasicScoreNode = "basicScore";
}
