/*
 * Holds a mall item together with an integer free value, both set by the constructor.
 */
using CarLogic;
using UnityEngine;

public class MsgBoxPuchaseItem
{
	public MallItemVo mallItemVo;

	public int free;

	public MsgBoxPuchaseItem(MallItemVo _mallItemVo, int _free)
	{
		this.mallItemVo = _mallItemVo;
		this.free = _free;
	}
}
