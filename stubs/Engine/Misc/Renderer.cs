// Stand-in for UnityEngine.Renderer, MeshRenderer, LineRenderer and Material (Unity engine): no drawing, values only.
namespace UnityEngine
{
    public class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        private Material own;

        public bool enabled { get; set; } = true;
        // As in Unity, reading the material of a renderer gives it a material of its own.
        public Material material { get { return own ?? (own = new Material()); } set { own = value; } }
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        private Vector3[] points = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public int positionCount
        {
            get { return points.Length; }
            set { System.Array.Resize(ref points, value); }
        }

        public void SetPosition(int index, Vector3 position) { points[index] = position; }
        public Vector3 GetPosition(int index) { return points[index]; }
    }
}
