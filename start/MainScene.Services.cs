// The main scene's services: screen fitting and platform hiding, controllers, hints, effects and
// the developer helpers.
using UnityEngine;

public partial class MainScene
{
	void BuildServices()
	{
	}
}
