/*
 * Holds a LineRenderer and a radius r, and Start sets r to 100 when nothing set it earlier.
 */
using UnityEngine;

public class BombPlace : MonoBehaviour {
    
    public LineRenderer LR;
    [System.NonSerialized]
    public float r;
    [System.NonSerialized]
    private int n = 36;

    private void Start()
    {
        if (r == 0)
        {
            r = 100;
        }
    }
}
