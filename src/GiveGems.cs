/*
 * A magic box prize worth howMany gems, credited to the player when its box is opened.
 */
using UnityEngine;

public class GiveGems : Utility {

	public int howMany = 100;

	void MagicBoxOpened(){
		PlayerInventory.GiveMoneySlowly(howMany, 0.5f, 1f);
	}
}
