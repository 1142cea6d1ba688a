using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD bar on an Image. The fill follows Value between Min and Max; the colour is fadeColor1 while
/// fade1 is set, else defaultColor.
/// </summary>
public class MidatorSmileStripe : MonoBehaviour
{
	public float Min = 0;
	public float Max = 1;
	[HideInInspector]
	public float Value;
	public Color defaultColor;
	[HideInInspector]
	public bool fade1;
	[HideInInspector]
	public Color fadeColor1;

	private Image img;

	void Awake()
	{
		img = (Image)GetComponent(typeof(Image));
	}

	public void SetMax(float max)
	{
		Max = max;
	}

	public void SetValue(float value)
	{
		Value = value;
	}

	public void UpdateValue()
	{
		img.fillAmount = Mathf.Clamp01((Value - Min) / (Max - Min));
	}

	public void UpdateColor()
	{
		img.color = fade1 ? fadeColor1 : defaultColor;
	}
}
