// Stand-in for the Unity engine (UnityEngine): BoxCollider, a box given in the transform's local space
// (centre and size, scaled by the lossy scale); see Collider for how it takes part in physics.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		Vector3 m_Center = Vector3.zero;
		Vector3 m_Size = Vector3.one;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Size; } set { m_Size = value; } }

		internal override void GetLocalBox(Transform t, out Vector3 center, out Vector3 halfSize)
		{
			center = t.TransformPoint(m_Center);
			halfSize = Vector3.Scale(m_Size, t.lossyScale) * 0.5f;
		}
	}
}
