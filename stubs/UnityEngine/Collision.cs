// Stand-in for the Unity engine (UnityEngine): Collision, what OnCollisionEnter/Exit receive about the other collider.
namespace UnityEngine
{
	public class Collision
	{
		Collider m_Collider;
		Rigidbody m_Rigidbody;
		Vector3 m_RelativeVelocity;

		internal Collision(Collider other, Vector3 relativeVelocity)
		{
			m_Collider = other;
			m_Rigidbody = other != null ? other.attachedRigidbody : null;
			m_RelativeVelocity = relativeVelocity;
		}

		public Vector3 relativeVelocity { get { return m_RelativeVelocity; } }
		public Collider collider { get { return m_Collider; } }
		public Rigidbody rigidbody { get { return m_Rigidbody; } }

		// As in Unity: the rigidbody's object when there is one, else the collider's.
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; } }
		public GameObject gameObject { get { return m_Rigidbody != null ? m_Rigidbody.gameObject : m_Collider.gameObject; } }
	}
}
