/*
 * Runs a ten-second nitro boost on the car. GetNitro, called by pickups, fills nitro to 10,
 * records the pickup time, starts the sounds and shows the exhaust objects. Update then drains
 * nitro by frame time, scales the drivetrain's power, ramps the speed indicator's maximum and
 * color, tints the exhaust material, and ends the boost once nitro drops below zero. Start must
 * find the drivetrain, the sound controller, the SpeedIndicator object and three sound objects by
 * name.
 */
using UnityEngine;

public class MidatorNitroControl : MonoBehaviour
{
    private Drivetrain dt;

    public float top_speed_simple; 
    public float top_speed_nitro;
    [HideInInspector]
    public  float nitro = 0;
    /// <summary>
    /// Starts far in the past, so time_from_get_nitro is large before the first pickup.
    /// </summary>
    private float get_nitro_time = -50;

    private MidatorSmileStripe speed;
    private float time_from_get_nitro;
    private Color stripeDefaultColor;

    private AudioSource nitro_sound;
    private AudioSource get_nitro_sound;
    private AudioSource off_nitro_sound;
    private SoundController sc;

    void Start()
    {
        dt = gameObject.GetComponent(typeof(Drivetrain)) as Drivetrain;
        sc = gameObject.GetComponent(typeof(SoundController)) as SoundController;
        speed = GameObject.Find("SpeedIndicator").GetComponent(typeof(MidatorSmileStripe)) as MidatorSmileStripe;
        
        stripeDefaultColor = speed.defaultColor;

        nitro_sound = GameObject.Find("NitroSound").audio;
        get_nitro_sound = GameObject.Find("GetNitroSound").audio;
        off_nitro_sound = GameObject.Find("OffNitroSound").audio;

        StartColor = speed.defaultColor;

        ne1 = new Color(0.15f, 0.329f, 1f, 1.0f);
        ne2 = new Color(0.18f, 0.57f, 1f, 1.0f);
    }


    private Color StartColor;
    public Material Nitro_Exaust;
    public Transform[] nitrous;

    private Color ne1;
    private Color ne2;

    
   
    void Update()
    {

        //нитробустер
        time_from_get_nitro = Time.timeSinceLevelLoad - get_nitro_time;
        if (nitro > 0)
        {
            nitro -= Time.deltaTime;
            // The power multiplier falls linearly from about 2.43 at nitro 10 to 1 at nitro 0.
            dt.powerMultiplier = 1f + nitro / 7;
            if (time_from_get_nitro < 4f)
            {
                // The indicator maximum ramps from top_speed_simple to top_speed_nitro over the
                // first 4 seconds, holds from 4 to 6 seconds, and ramps back between 6 and 10; for
                // example, at 8 seconds it is halfway.
                speed.SetMax(Mathf.Lerp(top_speed_simple, top_speed_nitro, (Time.timeSinceLevelLoad - get_nitro_time) / 4f));
                speed.defaultColor = new Color(0.05f, 0.5f, 1f, 1f);
            }
            else
            {
                if (time_from_get_nitro > 6f && time_from_get_nitro < 10f)
                {
                    speed.SetMax(Mathf.Lerp(top_speed_simple, top_speed_nitro, (4f - (time_from_get_nitro - 6f)) / 4f));
                    speed.defaultColor = Color.Lerp(StartColor, new Color(0.05f, 0.5f, 1f, 1f), (4f - (time_from_get_nitro - 6f)) / 4f);
                }
            }
            //обработка нитросоунда
            if (nitro_sound.isPlaying)
            {
                // The nitro sound follows the engine throttle sound's volume.
                nitro_sound.volume = sc.engineThrottleSource.volume;
            }
            // The boost ends here, and nitro is clamped to 0 so Update skips later frames until
            // the next pickup.
            if (nitro < 0)
            {
                nitro = 0;
                off_nitro_sound.Play();
                speed.defaultColor = StartColor;
                ShowExaust(false);
            }

            //Nitro_Exaust
            Color temp_exaust_colors = Color.Lerp(new Color(ne1.r, ne1.g, ne1.b, (nitro_sound.volume)), new Color(ne2.r, ne2.g, ne2.b, (nitro_sound.volume)), Mathf.Sin(time_from_get_nitro * 70));
            // The tint alternates quickly between the two blues, with alpha tied to the nitro
            // sound volume; Color.Lerp clamps its factor, so the negative half of the sine holds
            // the first blue.
            Nitro_Exaust.SetColor("_TintColor", temp_exaust_colors);

        }
    }

    public void GetNitro()
    {
        // A new pickup restarts the full 10 and the indicator ramps, even in the middle of a
        // boost.
        nitro = 10;
        get_nitro_time = Time.timeSinceLevelLoad;
        get_nitro_sound.Play();
        nitro_sound.Play();
        ShowExaust(true);
    }


    public void ShowExaust(bool bShow)
    {
        foreach (Transform Tr in nitrous)
        {
            Tr.gameObject.SetActive(bShow);
        }
    }
}
