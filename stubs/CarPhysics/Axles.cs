// Stand-in for the bought vehicle-physics package's Axles: no member of it is called.
using UnityEngine;

public class Axles : MonoBehaviour { }
