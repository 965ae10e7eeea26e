/*
 * Draws a two-point line between two transforms at a fixed height, follows them each frame, and
 * destroys itself 0.8 seconds after show.
 */
using UnityEngine;
using UnityEngine.UI;

public class OverloadArcLine : MonoBehaviour {

    public Transform start;
    public Transform end;
    LineRenderer lineRender;

    // Use this for initialization
    void Start () {
        lineRender = GetComponent<LineRenderer>();
    }
    public void show(Transform start,Transform end)
    {
        this.start = start;
        this.end = end;

        // show can run right after instantiation, before Start, so the LineRenderer is fetched
        // here if it is still null.
        if (lineRender == null)
        {
            lineRender = GetComponent<LineRenderer>();
        }
        lineRender.positionCount = 2;

        lineRender.SetPosition(0, getPoint(start.position));
        lineRender.SetPosition(1, getPoint(end.position));
        Destroy(gameObject,0.8f);
    }
	
	// Update is called once per frame
	void Update () {
		if(start!=null&&end!=null)
        {
            lineRender.SetPosition(0, getPoint( start.position));
            lineRender.SetPosition(1, getPoint(end.position));
        }
	}

    private Vector3 getPoint(Vector3 point)
    {
        // Keeps x and z and sets the height to 1: (3, 5, 7) becomes (3, 1, 7).
        return new Vector3(point.x, 1, point.z);
    }
}
