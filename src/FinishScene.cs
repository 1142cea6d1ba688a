/*
 * Button handler that fades out through the Fader and then loads the menu scene.
 */
using UnityEngine;

public class FinishScene : MonoBehaviour {
	public void ExitClick()
	{
		Fader fd = (Fader)(GameObject.Find("Fader").GetComponent(typeof(Fader)));
		fd.FadeOut("menu");
	}

}
