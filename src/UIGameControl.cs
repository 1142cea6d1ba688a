using UnityEngine;

/// <summary>
/// On-screen race controls. The prefab's buttons call the handlers below; each frame the two steer
/// ramps of the player's car are turned into its steering.
/// </summary>
public class UIGameControl : MonoBehaviour
{
	public enum UIControlMode { ucmCarGame, ucmWasted }

	public GameObject CarGamePanel;
	public GameObject WastedPanel;

	AxisCarController ax;
	GameCamera gcam;
	Way hw;

	public void Init()
	{
		ax = (AxisCarController)GameObject.Find("Player").GetComponent(typeof(AxisCarController));
		gcam = (GameCamera)GameObject.Find("Camera").GetComponent(typeof(GameCamera));
		hw = (Way)GameObject.Find("way").GetComponent(typeof(Way));
		SwitchMode(UIControlMode.ucmCarGame);
	}

	/// <summary>
	/// Shows the panel of the mode and hides the other.
	/// </summary>
	public void SwitchMode(UIControlMode mode)
	{
		CarGamePanel.SetActive(mode == UIControlMode.ucmCarGame);
		WastedPanel.SetActive(mode == UIControlMode.ucmWasted);
	}

	void Update()
	{
		ax.si = ax.si_right - ax.si_left;
	}

	// buttons event handlers
	public void ThrottleDown()
	{
		ax.throttle_pedal = true;
	}

	public void ThrottleUp()
	{
		ax.throttle_pedal = false;
	}

	public void BrakeDown()
	{
		ax.brake_pedal = true;
	}

	public void BrakeUp()
	{
		ax.brake_pedal = false;
	}

	public void LeftDown()
	{
		ax.left_pressed = true;
	}

	public void LeftUp()
	{
		ax.left_pressed = false;
	}

	public void RightDown()
	{
		ax.right_pressed = true;
	}

	public void RightUp()
	{
		ax.right_pressed = false;
	}

	public void GearUp()
	{
		ax.gearDelta = 1;
	}

	public void GearDown()
	{
		ax.gearDelta = -1;
	}

	public void LightsClick()
	{
		ax.NeedSwitchLight = true;
	}

	public void ViewClick()
	{
		gcam.SwitchView();
	}

	public void ReplayClick()
	{
		hw.ReplayClick();
	}
}
