/*
 * Reads drivetrain speed each frame, calling Open above above_speed_open and Close below
 * below_speed_close. When the close threshold is lower, speeds in between call neither, so the
 * last state holds.
 */
using UnityEngine;

public class MidatorSpeedTransform : MonoBehaviour 
{

    private Drivetrain dt;

    public float above_speed_open;
    public float below_speed_close;

    public MidatorOpeningParts OpeningParts;

    void Start()
    {
        dt = gameObject.GetComponent(typeof(Drivetrain)) as Drivetrain;  
    }

    void Update()
    {
        if (dt.velo > above_speed_open)
        {
            OpeningParts.Open();
        }

        if (dt.velo < below_speed_close)
        {
            OpeningParts.Close();
        }
    }

}
