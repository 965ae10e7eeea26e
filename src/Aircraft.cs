using UnityEngine;
using ObteZo;
using BelvoTix;

public class Aircraft : RangerMonoBehaviour
{

    /// <summary>
    /// The speed is in world units per second and is scaled by deltaTime in Update.
    /// </summary>
    const float FLY_SPEED = 12.5f;
    ControllerBase cb;

    /// <summary>
    /// Where the plane flies to. The master sets it right after spawning; Start sends it to the
    /// other clients.
    /// </summary>
    [System.NonSerialized]
    public Vector3 endPoint;

    // Start is called before the first frame update
    void Start()
    {
        cb = GameObject.Find("Controller").GetComponent<ControllerBase>();
        // Zooms the main camera out and follows the aircraft for as long as it lives.
        Camera.main.GetComponent<Camera>().orthographicSize = 20;
        cb.InitCameraFollow(this.transform);
        // Only the owner sets the end point locally and sends it to the other clients, so everyone
        // flies to the same spot.
        if (rangerView.isMine)
        {
            SetEndPoint(new object[] { SVector3.VToSV(endPoint)});
            rangerView.RPC("SetEndPoint", CustomTarget.Othter, new object[] { SVector3.VToSV(endPoint) });
        }
    }

    [RunRPC]
    private void SetEndPoint(object[] param)
    {
        SVector3 sv = (SVector3)param[0];
        endPoint = SVector3.SVtoV(sv);
    }

    // Update is called once per frame
    void Update()
    {
        // Vector3.zero means no target yet, so an aircraft sent to the exact origin never moves.
        if (endPoint != Vector3.zero)
        {
            // Forward points away from the target; the model is assumed to face backwards.
            transform.forward = transform.position - endPoint;
            transform.position = Vector3.MoveTowards(transform.position, endPoint, FLY_SPEED * Time.deltaTime);
            // Within 1 unit the object is destroyed locally on every client, with no networked
            // destroy.
            if (Vector3.Distance(transform.position, endPoint) < 1)
            {
                ObteZowork.DestoryLocal(gameObject);
            }
        }
    }
}
