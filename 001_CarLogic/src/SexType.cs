/// <summary>
/// Sex values with None 0; every alias reuses male 1 or female 2.
/// </summary>
public enum SexType
{
    None,
    male,
    female,
    ST_MALE = male, ST_FEMALE = female, Boy = male, Girl = female, MALE = male, FEMALE = female,
}
