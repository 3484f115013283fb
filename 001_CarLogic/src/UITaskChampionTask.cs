/*
 * Task table with no behaviour of its own; it uses all of UITaskTable.
 */
using UnityEngine;

public class UITaskChampionTask : UITaskTable
{
}
