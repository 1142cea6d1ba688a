/*
 * Pulses the sprite color each frame from black to orange-yellow: red is |sin(4t)| and green is
 * 0.8 of that.
 */
using UnityEngine;

public class NguiColorer : MonoBehaviour 
{
    private UISprite spr;

    void Start()
    {
        spr = gameObject.GetComponent(typeof(UISprite)) as UISprite;
    }

    void Update()
    {
        spr.color = new Color(Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 4)), 0.8f * Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * 4)), 0);
    }
}
