using UnityEngine;

/// <summary>
/// Turns the ad strip (a wrap table on the same object) to the next page after the time given
/// for the current page, in seconds.
/// </summary>
public class MallTableMove : MonoBehaviour
{
    private int[] _times = new int[0];
    private int _page;
    private float _elapsed;

    public void SetPointMoveTime(int[] times)
    {
        _times = times ?? new int[0];
        _page = 0;
        _elapsed = 0;
    }

    void Update()
    {
        if (_times.Length == 0)
        {
            return;
        }
        _elapsed += Time.deltaTime;
        if (_elapsed < _times[_page % _times.Length])
        {
            return;
        }
        _elapsed = 0;
        UIWrapTable table = GetComponent<UIWrapTable>();
        _page = (_page + 1) % Mathf.Max(table.ItemCount, 1);
        table.UpdateWrapTable(table.ItemCount, _page);
    }
}
