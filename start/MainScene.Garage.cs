// The main scene's garage: the store lists, the garage bot, the more-gems screen and the free offer.
using UnityEngine;

public partial class MainScene
{
	void BuildGarage()
	{
	}
}
