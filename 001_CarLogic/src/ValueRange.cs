/*
 * Parses "min~max" text into a range. "100~500" gives 100 to 500, "100" gives 100 to
 * long.MaxValue, and no values leave 0 to long.MaxValue.
 */
using System;
using System.Collections.Generic;

public class ValueRange
{
	public long Min;

	public long Max = long.MaxValue;

	public static ValueRange Parse(string content)
	{
		ValueRange range = new ValueRange();
		List<long> values = Utils.Split<long>(content, "~");
		if (values.Count > 0)
		{
			range.Min = values[0];
		}
		if (values.Count > 1)
		{
			range.Max = values[1];
		}
		return range;
	}
}
