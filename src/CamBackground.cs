/*
 * Gives the main camera a 300-unit cull distance on all 32 layers except layer 25, which is drawn
 * out to 8000.
 */
using UnityEngine;

public class CamBackground : MonoBehaviour
{
    private void Awake()
    {
        float[] distances = new float[32];
        for (int i = 0; i < 32; i++)
        {
            distances[i] = 300;
        }
        distances[25] = 8000;
        Camera cam = Camera.main;
        cam.layerCullDistances = distances;
    }
}
