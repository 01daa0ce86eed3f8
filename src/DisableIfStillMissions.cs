/*
 * On enable, hides this object until all missions are done. Once they are, it instead hides one of
 * two object lists depending on whether the game is paused.
 */
using UnityEngine;

public class DisableIfStillMissions : MonoBehaviour 
{
	public GameObject[] disableIfPaused;
	public GameObject[] disableIfUnpaused;
	void OnEnable()
	{
		DevoidUtil.InvokeLater(this, null, () =>
		{
			// not done
			if(!PlayerInventory.allMissionsDone)
			{
				NGUITools.SetActive(gameObject, false);
			}
			// done
			else
			{
				// session paused
				if(Time.timeScale < 0.01f)
				{
					// A timeScale below 0.01 counts as paused, which includes a scale of exactly
					// zero.
					foreach(GameObject g in disableIfPaused)
					{
						NGUITools.SetActive(g, false);
					}
				}
				// session unpaused
				else
				{
					foreach(GameObject g in disableIfUnpaused)
					{
						NGUITools.SetActive(g, false);
					}
				}
			}
		});
	}   
}
