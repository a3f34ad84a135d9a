/*
 * Shows a download progress bar, a "current / total" item count and a size label in kb. Awake
 * finds the widgets by name and resets both displays to zero.
 */
using UnityEngine;
public class ProgressWindow : EpicMightMonoBehaviour
{
	private const string kb = "kb";
	private const string slesh = " / ";
	private UISlider progressBar;
	private UILabel countLabel;
	private UILabel sliderLabel;
	public void setCount(int current, int total)
	{
		countLabel.text = current + " / " + total;
	}
	public void setSize(long current, long total)
	{
		// A total of 0 keeps the bar at 0 instead of dividing by zero. Multiplying by 1f makes the
		// division floating point, so 512 of 2048 gives 0.25.
		progressBar.value = (total > 0) ? (1f * current / total) : 0f;
		sliderLabel.text = current + " kb / " + total + " " + "kb";
	}
	private void Start()
	{
		ready = true;
	}
	private void Awake()
	{
		ready = false;
		string text = "Progress Bar";
		progressBar = EpicMightMonoBehaviour.find<UISlider>(text);
		sliderLabel = EpicMightMonoBehaviour.find<UILabel>(text + "/Label");
		countLabel = EpicMightMonoBehaviour.find<UILabel>("LabelCount");
		setCount(0, 0);
		setSize(0L, 0L);
	}
}
