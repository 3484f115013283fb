using System.Collections.Generic;

/// <summary>
/// The seven-day activities open now, as parallel lists: id, name, banner picture and red point.
/// </summary>
public class BannerData
{
    public List<int> ids = new List<int>();
    public List<string> names = new List<string>();
    public List<string> picPath = new List<string>();
    public List<int> redPoint = new List<int>();
}
