/*
 * Five activity layouts, with Type_None as the default zero value.
 */
using UnityEngine;

public enum ActivityType
{
	Type_None,
	Type_FixedBottom,
	Type_FreeScroll,
	Type_Jump,
	Type_Rank,
}
