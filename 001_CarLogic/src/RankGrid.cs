/*
 * Empty subclass of UIGrid; all layout behaviour comes from the base class.
 */
using UnityEngine;

public class RankGrid : UIGrid
{

}
