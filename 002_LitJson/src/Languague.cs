/// <summary>
/// Supported languages and regions, numbered from 0 to 6.
/// </summary>
public enum Languague
{
	zh_CN = 0,
	zh_TW = 1,
	en_ASIA = 2,
	th_ASIA = 3,
	idn_ASIA = 4,
	vn_ASIA = 5,
	Arabic = 6,
}
