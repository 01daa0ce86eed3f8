/*
 * This revives the player after a crash. On the session-end signal it holds the shared future
 * unready and plays the repair effect and sound. After a second it releases the future, flagged to
 * abort the game over, and restarts the bot running.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class Repair : Utility {
    public ParticleSystem effect;
	private Future future;
    void SessionStart() {

    }

    void SessionEndFuture(Future future) {
        if (!enabled) {
            return;
        }
        future.ready = false;
        this.future = future;
        StartCoroutine(RepairCR());
    }

    IEnumerator RepairCR() {
        effect.Play();
        SoundTable.PlaySound("repair");
        yield return new WaitForSeconds(1);

	    future.ready = true;
		future.abortEndGame = true;
		yield return null;
		GlobalController.gameState = GlobalController.GameState.Gameplay;

		BotController bot = BotController.instance;
		bot.inputEnabled = true;
		bot.running = true;
	    bot.dead = false;
	    bot.acceleration = 20f;
	    bot.Blink(1.5f);
	    // The raised acceleration of 20 stays until speed climbs back to the start speed, then the
	    // normal start acceleration returns.
	    while (bot.speed < StartScript.instance.playerStartSpeed) {
		    yield return null;
	    }
	    bot.acceleration = StartScript.instance.playerStartAcceleration;
        enabled = false;
    }
}
