/*
 * Scrolls the textures of the second and third materials in opposite directions at different
 * speeds, from a random start so copies differ.
 */
using UnityEngine;

public class Izu : MonoBehaviour {
	
	private Vector2 offset;
	
	void Start () 
	{
		offset = new Vector2(Random.Range(0f, 1f), Random.Range(0f, 1f));
	}
	
	
	void LateUpdate () 
	{
		renderer.materials[1].SetTextureOffset("_MainTex", offset + new Vector2(Time.timeSinceLevelLoad / 10f, Time.timeSinceLevelLoad / 5f));
		renderer.materials[2].SetTextureOffset("_MainTex", offset - new Vector2(Time.timeSinceLevelLoad / 9f, Time.timeSinceLevelLoad / 4f));
	}
}
