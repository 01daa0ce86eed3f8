/*
 * A store item that force-completes one of the player's current missions on purchase, priced per
 * experience point of that mission.
 */
using UnityEngine;
using Prime31;

public class UnlockMission : Utility {
    public int missionIndex = 0;

    public override string GetDescription() {
        return string.Format(storeDescription, mission.GetDescription());
    }

    public override int GetPrice() {
        return storePrice * mission.expValue;
    }

    Mission mission {
        get {
            // missionIndex picks a slot in the current mission list, and that slot's id is then
            // looked up to get the mission.
            int missionId = PlayerInventory.currentMissions[missionIndex];
            return PlayerInventory.missionsById[missionId];
        }
    }

	void OnBuy() {
        mission.ForceCompleted();
        SessionController.instance.ShowCompletedMissions();
	}
}
