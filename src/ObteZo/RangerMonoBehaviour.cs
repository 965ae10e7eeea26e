using System.IO;
using UnityEngine;

namespace ObteZo
{
    /// <summary>Base of the networked game scripts: their RangerView, and the state they add to the Serialize stream.</summary>
    public class RangerMonoBehaviour : MonoBehaviour, IRunObservable
    {
        private RangerView _rangerView;

        public RangerView rangerView
        {
            get
            {
                if (_rangerView == null)
                {
                    _rangerView = GetComponent<RangerView>();
                }
                return _rangerView;
            }
        }

        public virtual bool IsSendSerialize()
        {
            return rangerView != null && rangerView.isMine;
        }

        /// <summary>Writes this script's state; what is written here must be read back by OnRangerSerializeRead.</summary>
        public virtual void OnRangerSerializePush(NetPacket pack)
        {
        }

        public virtual void OnRangerSerializeRead(BinaryReader br)
        {
        }
    }
}
