using System;
using System.IO;
using UnityEngine;

namespace ObteZo
{
    /// <summary>
    /// Syncs an object's position and rotation: the owner writes them into the Serialize stream, and
    /// the other clients move their copy towards the last values they read.
    /// </summary>
    public class RangerTransformView : MonoBehaviour, IRunObservable
    {
        /// <summary>How fast a copy closes the gap to the received pose (share of the gap per second).</summary>
        const float SMOOTHING = 10f;
        /// <summary>A copy further than this from the received position jumps there (a respawn).</summary>
        const float TELEPORT_DISTANCE = 30f;

        /// <summary>The position the copy moves towards; set on respawn so the copy does not slide back.</summary>
        [NonSerialized]
        public Vector3 playerPosition;
        [NonSerialized]
        public Quaternion playerRotation = Quaternion.identity;

        private RangerView view;
        private bool received;

        void Awake()
        {
            view = GetComponent<RangerView>();
            playerPosition = transform.position;
            playerRotation = transform.rotation;
        }

        void Update()
        {
            if (view == null || view.isMine || !received)
            {
                return;
            }
            float step = SMOOTHING * Time.deltaTime;
            if (step > 1f)
            {
                step = 1f;
            }
            float distance = Vector3.Distance(transform.position, playerPosition);
            if (distance > TELEPORT_DISTANCE)
            {
                transform.position = playerPosition;
            }
            else
            {
                transform.position = Vector3.MoveTowards(transform.position, playerPosition, distance * step);
            }
            transform.rotation = Quaternion.RotateTowards(transform.rotation, playerRotation, Quaternion.Angle(transform.rotation, playerRotation) * step);
        }

        public bool IsSendSerialize()
        {
            return view != null && view.isMine;
        }

        public void OnRangerSerializePush(NetPacket np)
        {
            Vector3 p = transform.position;
            Quaternion r = transform.rotation;
            np.Push(p.x);
            np.Push(p.y);
            np.Push(p.z);
            np.Push(r.x);
            np.Push(r.y);
            np.Push(r.z);
            np.Push(r.w);
        }

        public void OnRangerSerializeRead(BinaryReader br)
        {
            playerPosition = new Vector3(br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
            playerRotation = new Quaternion(br.ReadSingle(), br.ReadSingle(), br.ReadSingle(), br.ReadSingle());
            received = true;
        }
    }
}
