/*
 * Scrolls a label's text as a marquee. StartRolling shows the full text and, when it is longer
 * than showCount, starts a coroutine that slides a showCount-character window one character at a
 * time. After a pause at the end, the coroutine starts over from the full text.
 */
using UnityEngine;
using System.Collections;

public class UILabelRolling : MonoBehaviour
{
    private UILabel _label;
    private string _textFull;
    private int _startIndex;
    private Coroutine _rolling;
    /// <summary>
    /// 开始滚动
    /// </summary>
    /// <param name="delay">开始滚动延时</param>
    /// <param name="secondsRolling">滚动速度</param>
    /// <param name="delayOnEnd">到达尾部后延时</param>
    /// <param name="showCount">显示字数量</param>
    public void StartRolling(string text, float delay, float secondsRolling, float delayOnEnd, int showCount = 10)
    {
        _label = GetComponent<UILabel>();
        if (_label == null)
        {
            D.LogError("必须有UILabel脚本");
            return;
        }
        // Passing the same text again leaves a running roll untouched.
        if (_textFull == text)
        {
            return;
        }
        _textFull = text;
        _label.text = _textFull;
        _startIndex = 0;
        if (_rolling != null)
        {
            StopCoroutine(_rolling);
            _rolling = null;
        }
        // Text no longer than showCount stays static.
        if (_textFull.Length > showCount)
        {
            _rolling = StartCoroutine(CoRolling(delay, secondsRolling, delayOnEnd, showCount));
        }
    }

    IEnumerator CoRolling(float delay, float secondsRolling, float delayOnEnd, int showCount)
    {
        while (true)
        {
            _label.text = _textFull;
            yield return new WaitForSeconds(delay);
            while (true)
            {
                // _startIndex keeps growing and the modulo wraps it. With 12 characters and
                // showCount 10 there are 3 positions, so windows start at 1 and 2. Then 3 wraps to
                // 0, which waits delayOnEnd on the last window and restarts.
                var startIndex = ++_startIndex % (_textFull.Length - showCount + 1);
                if (startIndex == 0)
                {
                    yield return new WaitForSeconds(delayOnEnd);
                    break;
                }
                _label.text = _textFull.Substring(startIndex, showCount);
                yield return new WaitForSeconds(secondsRolling);
            }
        }
    }
}
