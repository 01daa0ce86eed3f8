// Stand-in for the Unity engine (UnityEngine): KeyCode, the key list of the Unity 4 API with its values.
namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0,
		Return = 13,
		Escape = 27,
		Space = 32,
		A = 97,
		D = 100,
		K = 107,
		L = 108,
		P = 112,
		R = 114,
		S = 115,
		X = 120,
		Y = 121,
		Z = 122,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		JoystickButton0 = 330,
		JoystickButton1 = 331,
		JoystickButton3 = 333,
		JoystickButton4 = 334,
		JoystickButton6 = 336,
		JoystickButton7 = 337,
		JoystickButton11 = 341,
		JoystickButton13 = 343,
		JoystickButton14 = 344,
	}
}
