using UnityEngine;

public class NextScene : MonoBehaviour {
	public string NextSceneName;
	// Use this for initialization
	void Start () {
		// Loads straight away. The name must be a scene included in the build.
		Application.LoadLevel(NextSceneName);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
