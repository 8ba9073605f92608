// Stand-in for the Unity engine's 2D physics: the drag and friction members the driving tunes (data holders, no simulation).
namespace UnityEngine
{
    public partial class Rigidbody2D
    {
        public float drag { get; set; }
        public float angularDrag { get; set; }
    }

    public partial class PhysicsMaterial2D : Object
    {
        public float friction { get; set; }
    }

    public partial class Collider2D
    {
        public PhysicsMaterial2D sharedMaterial { get; set; }
    }
}
