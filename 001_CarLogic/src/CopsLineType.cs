/*
 * Line kinds with None at -1; Po is an alias of Alarm, and both are 0.
 */
using UnityEngine;

public enum CopsLineType
{
    None = -1,
    Alarm = 0,
    Start,
    End,
    Cops,
	Slow,
	Po = Alarm,
}
