// Stand-in for the Unity engine (UnityEngine): Collision, what OnCollisionEnter/Exit receive about the other collider.
namespace UnityEngine
{
	public class Collision
	{
		Collider m_Collider;
		Rigidbody m_Rigidbody;

		internal Collision(Collider other)
		{
			m_Collider = other;
			m_Rigidbody = other != null ? other.attachedRigidbody : null;
		}

		// As in Unity: the rigidbody's object when there is one, else the collider's.
		public Transform transform { get { return m_Rigidbody != null ? m_Rigidbody.transform : m_Collider.transform; } }
	}
}
