/*
 * Map categories with explicit values; all is 3, equal to speed 1 plus item 2.
 */
using UnityEngine;

public enum MapCategoryOpen
{
	none = 0,
	speed = 1,
	item = 2,
	all = 3,
}
