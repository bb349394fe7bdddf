/*
 * Slider that also raises label text on every fill change: a percentage, a rounded-up value/max
 * pair, or text given by the caller.
 */
using UnityEngine;

public class StringSlider : Slider
{
	[SerializeField]
	private StringEvent update_text_event;

	public override void SetFill(float percent)
	{
		base.SetFill(percent);
		// Example: 0.456 becomes 45.6, formatted "#00" as "46%"; 0.05 gives "05%".
		update_text_event?.Invoke((percent * 100f).ToString("#00") + "%");
	}

	public override void SetFill(float over, float under)
	{
		base.SetFill(over, under);
		// Both values round up, e.g. 12.1 and 40 show "13/40".
		update_text_event?.Invoke(Mathf.CeilToInt(over).ToString() + "/" + Mathf.CeilToInt(under).ToString());
	}

	public override void SetFill(ResourceStat stat)
	{
		base.SetFill(stat);
		update_text_event?.Invoke(Mathf.CeilToInt(stat.value).ToString() + "/" + Mathf.CeilToInt(stat.max).ToString());
	}

	public void Set(float fill, string text)
	{
		base.SetFill(fill);
		update_text_event?.Invoke(text);
	}
}
