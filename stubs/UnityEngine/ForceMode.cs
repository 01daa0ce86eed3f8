// Stand-in for the Unity engine (UnityEngine): ForceMode, how Rigidbody.AddForce/AddTorque apply their vector.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Acceleration = 5,
		Impulse = 1,
		VelocityChange = 2
	}
}
