/*
 * Nitro pickup that waits until Way reports the player car loaded and then caches the car's
 * transform. Each frame after that, it checks whether the car is within about 1.41 units (squared
 * distance under 2) of the pickup's starting position. When it is, the pickup grants nitro through
 * the car's MidatorNitroControl and destroys itself.
 */
using UnityEngine;

public class MidatorNitro : MonoBehaviour 
{
    private Way w;
    private bool prepared = false;
    private Transform player;
    private Vector3 pos;
    void Start()
    {
        // The position is captured once, so moving the pickup later does not move its trigger
        // point.
        pos = transform.position;
        w = GameObject.Find("way").GetComponent(typeof(Way)) as Way;
    }
    
    void Update()
    {
        if (prepared == true)
        {
            if ((player.position - pos).sqrMagnitude < 2)
            {
                TakeMe();
            }
        }
        else
        {
            if (w.PlayerCarIsLoaded)
            {
                player = w.car.transform;
                prepared = true;
            }
        }
    }
    
    private void TakeMe()
    {
        MidatorNitroControl nitr = w.car.GetComponent(typeof(MidatorNitroControl)) as MidatorNitroControl;

        nitr.GetNitro();
        Destroy(gameObject);
    }
}
