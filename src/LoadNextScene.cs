/*
 * Waits pause seconds after level load, then loads NextScene.
 */
using UnityEngine;

public class LoadNextScene : MonoBehaviour {
	public string NextScene;
	public float pause = 1;

	void Start () {
		// Backdates lastAdTime by 300 s so Menu's 120 s ad check passes on the first start.
		PlayerPrefs.SetFloat("lastAdTime", Time.time - 300f);
	}
	
	void Update () {	
		if (Time.timeSinceLevelLoad > pause) {
			Application.LoadLevel(this.NextScene);
		}
	}
}
