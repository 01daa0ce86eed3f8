// Stand-in for the Unity engine (UnityEngine): CameraClearFlags, what a camera clears before drawing (state only).
namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Depth = 3
	}
}
