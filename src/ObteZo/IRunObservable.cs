using System.IO;

namespace ObteZo
{
    /// <summary>A component whose state goes out in the Serialize stream (RangerView.components / stateComponents).</summary>
    public interface IRunObservable
    {
        /// <summary>Whether the view should be in this round of the 0.2 s stream.</summary>
        bool IsSendSerialize();
        void OnRangerSerializePush(NetPacket np);
        /// <summary>Reads exactly what OnRangerSerializePush wrote (the stream has no per-view length).</summary>
        void OnRangerSerializeRead(BinaryReader br);
    }
}
