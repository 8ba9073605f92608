// Stand-in for the Unity engine's 2D physics types (plain, no physics simulation): data holders; the host raises their messages.

namespace UnityEngine
{
    public partial class Rigidbody2D : Component
    {
        /// <summary>
        /// These properties only hold what is assigned. Nothing in this stub integrates velocity or
        /// applies mass, so a body never moves unless other code sets its transform, whereas
        /// Unity's physics step moves non-kinematic bodies.
        /// </summary>
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public bool isKinematic { get; set; }
    }

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();
    }

    public partial struct JointMotor2D
    {
        public float motorSpeed { get; set; }
        public float maxMotorTorque { get; set; }
    }

    public partial class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
        public Vector2 anchor { get; set; }
        public Vector2 connectedAnchor { get; set; }
    }

    public partial class HingeJoint2D : Joint2D
    {
        public JointMotor2D motor { get; set; } = new JointMotor2D { maxMotorTorque = 10000f };
        public bool useMotor { get; set; }
    }

    public partial class SpringJoint2D : Joint2D
    {
        public float distance { get; set; } = 1f;
        public float frequency { get; set; } = 1f;
        public float dampingRatio { get; set; }
    }

    public partial struct ContactPoint2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
    }

    public partial class Collision2D
    {
        public Collider2D collider { get; set; }
        public Collider2D otherCollider { get; set; }
        public Vector2 relativeVelocity { get; set; }
        public ContactPoint2D[] contacts { get; set; } = new ContactPoint2D[0];
        public int contactCount => contacts.Length;
        public GameObject gameObject => collider?.gameObject;
        public Transform transform => collider?.transform;
        public Rigidbody2D rigidbody => collider?.attachedRigidbody;
        public Rigidbody2D otherRigidbody => otherCollider?.attachedRigidbody;
        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public static partial class EngineLoop
    {
        public static void RaiseTrigger(string phase, Collider2D a, Collider2D b)
        {
            SendToObject(a.gameObject, "OnTrigger" + phase + "2D", typeof(Collider2D), b, true);
            SendToObject(b.gameObject, "OnTrigger" + phase + "2D", typeof(Collider2D), a, true);
        }

        public static void RaiseCollision(string phase, Collider2D a, Collider2D b, Vector2 relativeVelocity, Vector2 point)
        {
            var normal = (b.transform.position - a.transform.position).normalized;
            Collision2D Side(Collider2D self, Collider2D other, Vector2 v, Vector2 n) => new Collision2D
            {
                collider = other, otherCollider = self, relativeVelocity = v,
                contacts = new[] { new ContactPoint2D { point = point, normal = n } }
            };
            SendToObject(a.gameObject, "OnCollision" + phase + "2D", typeof(Collision2D), Side(a, b, relativeVelocity, -(Vector2)normal), true);
            SendToObject(b.gameObject, "OnCollision" + phase + "2D", typeof(Collision2D), Side(b, a, -relativeVelocity, normal), true);
        }
    }
}
