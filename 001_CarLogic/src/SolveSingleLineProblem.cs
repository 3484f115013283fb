/*
 * Holds input and label fields; Start and OnInputTextChange are empty.
 */
using UnityEngine;


public class SolveSingleLineProblem : MonoBehaviour {

    //单标题
    UIInput[] input;


    //文字说明
    UILabel label;

    void Start()
    {
    }

    void OnInputTextChange(int nIndex)
    {
    }
}
