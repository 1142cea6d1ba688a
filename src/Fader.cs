/*
 * Fades a full-screen black image in when a level starts and out before a scene change. Start
 * stretches the image over the screen under the Canvas. Update sets its alpha from the time since
 * level load, and FadeOut records the target scene and restarts that timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Fader : MonoBehaviour {
		/// <summary>
		/// Defaults to fmFadeIn, the enum's zero value, so each level opens with a fade-in.
		/// </summary>
		private UIFaderMode mode;
		private string fade_to_scene;
		public float fade_time = 1f;

		private float fade_start_time;
		private Image fade_image;
		private string sceneName;
	
		public enum UIFaderMode  {fmFadeIn, fmFadeOut, fmOff}

		void Start () {
		// FinishScene and Menu find this object by this name.
		this.gameObject.name = "Fader";
		this.fade_image = (Image)this.gameObject.GetComponent(typeof(Image));
		fade_start_time = 0f;
		RectTransform rt = (RectTransform)this.gameObject.GetComponent(typeof(RectTransform));

		rt.parent = GameObject.Find("Canvas").transform;
		
		rt.position = new Vector2(Screen.width/2f, Screen.height/2f);

		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);

		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);

		rt.position = new Vector2(Screen.width/2f, Screen.height/2f);

	}
		
		void Update () {
		switch(this.mode)
		{
		case UIFaderMode.fmFadeIn:
			// Alpha falls linearly; with fade_time 1, at 0.25 s it is 0.75.
			fade_image.color = new Color(0, 0, 0, 1 - (Time.timeSinceLevelLoad - fade_start_time) / fade_time);
			if (Time.timeSinceLevelLoad - fade_start_time > fade_time) 
			{
				mode = UIFaderMode.fmOff;
				fade_image.enabled = false;
			}
			break;
		case UIFaderMode.fmFadeOut:
			// When the fade-out ends the image stays opaque while the scene loads.
			fade_image.color = new Color(0, 0, 0, (Time.timeSinceLevelLoad - fade_start_time) / fade_time);
			if (Time.timeSinceLevelLoad - fade_start_time > fade_time) 
			{
				mode = UIFaderMode.fmOff;
				Application.LoadLevel(sceneName);
			}
			break;
		case UIFaderMode.fmOff:
			break;

		}
			}

	public void FadeOut(string scene)
	{
		sceneName = scene;
		fade_start_time = Time.timeSinceLevelLoad;
			mode = UIFaderMode.fmFadeOut;
		fade_image.enabled = true;
	}
}
