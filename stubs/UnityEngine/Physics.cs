// Stand-in for Unity: plain 2D trigger shapes in world space (the engine sends OnTriggerEnter when two begin to overlap).
namespace UnityEngine
{
    public class Collider : Behaviour
    {
        static int count;
        internal readonly int id = ++count;

        internal Vector3 Center { get { return transform.position; } }

        internal Vector3 Extent
        {
            get
            {
                Vector3 s = transform.lossyScale;
                var sphere = this as SphereCollider;
                if (sphere != null)
                {
                    // The radius scales by the larger of the x and y scales and z is ignored,
                    // unlike Unity, whose sphere collider scales by the largest of all three axes.
                    float r = sphere.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y));
                    return new Vector3(r, r, 0);
                }
                var box = (BoxCollider)this;
                return new Vector3(box.size.x * Mathf.Abs(s.x) / 2, box.size.y * Mathf.Abs(s.y) / 2, 0);
            }
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = Center, b = other.Center, ea = Extent, eb = other.Extent;
            bool sphereA = this is SphereCollider, sphereB = other is SphereCollider;
            if (sphereA && sphereB)
            {
                float dx = a.x - b.x, dy = a.y - b.y, r = ea.x + eb.x;
                return dx * dx + dy * dy <= r * r;
            }
            if (!sphereA && !sphereB)
                return Mathf.Abs(a.x - b.x) <= ea.x + eb.x && Mathf.Abs(a.y - b.y) <= ea.y + eb.y;
            Vector3 c = sphereA ? a : b, box = sphereA ? b : a, half = sphereA ? eb : ea;
            float radius = sphereA ? ea.x : eb.x;
            float nx = Mathf.Clamp(c.x, box.x - half.x, box.x + half.x) - c.x;
            float ny = Mathf.Clamp(c.y, box.y - half.y, box.y + half.y) - c.y;
            return nx * nx + ny * ny <= radius * radius;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }
}
