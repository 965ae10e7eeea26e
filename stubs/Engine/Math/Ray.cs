// Stand-in for UnityEngine.Ray (Unity engine): an origin and a unit direction, only the members the game scripts call.
namespace UnityEngine
{
    public struct Ray
    {
        Vector3 m_Direction;

        public Vector3 origin { get; set; }

        // Like Unity, the direction is kept normalised.
        public Vector3 direction
        {
            get { return m_Direction; }
            set { m_Direction = value.normalized; }
        }
    }
}
