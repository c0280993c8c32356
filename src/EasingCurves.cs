/// <summary>
/// Easing from start to end as value runs from 0 to 1.
/// </summary>
public static class EasingCurves
{
	/// <summary>
	/// Doubling value splits the curve at 0.5: the first half eases in and the second eases out.
	/// For example, value 0.25 becomes 0.5 and gives start + 0.0625 × (end − start).
	/// </summary>
	public static float easeInOutCubic(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if(value < 1)
		{
			return end * 0.5f * value * value * value + start;
		}
		value -= 2;
		return end * 0.5f * (value * value * value + 2) + start;
	}

	public static float easeInOutQuint(float start, float end, float value)
	{
		value /= 0.5f;
		end -= start;
		if(value < 1)
		{
			return end * 0.5f * value * value * value * value * value + start;
		}
		value -= 2;
		return end * 0.5f * (value * value * value * value * value + 2) + start;
	}
}
