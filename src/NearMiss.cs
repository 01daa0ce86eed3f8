/*
 * Counts near misses for a mission. A NearMissDetector on a wheel's hole detector flags an
 * obstacle trigger that was entered and then left without the bot losing a life, and NearMiss
 * polls that flag each frame for the chosen wheels. Each hit raises the count, shows the wheel's
 * exclamation plane and feeds progress. Counts are loaded on enable and at session start and saved
 * at session end, either as a running total or per run when inOneRun is set.
 */
using UnityEngine;

public class NearMiss : Mission
{
    public override string GetProgressString()
    {
        if (inOneRun)
        {
            return "Best: " + bestNearMisses + " / " + howMany;
        }
        else
        {
            return "Progress: " + currentNearMissCount + " / " + howMany;
        }
    }

    public int howMany = 50;
    public bool inOneRun;

    public Transform warningSign;
    public bool leftWheel;
    public bool rightWheel;

    int currentNearMissCount;
    int lastNearMisses;
    int bestNearMisses;
    public NearMissDetector[] wheels;

    /// <summary>
    /// Index 0 is the left wheel and 1 the right, matching the checks in Update.
    /// </summary>
    void FillWheels()
    {
        wheels = new NearMissDetector[2];
        wheels[0] = BotController.instance.leftWheel.holeDetector.transform.GetComponentInChildren<NearMissDetector>();
        wheels[1] = BotController.instance.rightWheel.holeDetector.transform.GetComponentInChildren<NearMissDetector>();
    }

    public override void Reset()
    {
        currentNearMissCount = lastNearMisses = bestNearMisses = 0;
        SaveInt("totalNearMisses", currentNearMissCount);
        SaveInt("bestNearMisses", bestNearMisses);
        progress = 0f;
        forceCompleted = false;
    }

    void OnEnable()
    {
        if (!inOneRun) currentNearMissCount = GetInt("totalNearMisses", 0);
        else currentNearMissCount = 0;
        bestNearMisses = GetInt("bestNearMisses", 0);
    }

    /// <summary>
    /// Wheels are found only here, so Update counts nothing before the first session starts.
    /// </summary>
    public override void SessionStart()
    {
        FillWheels();

        // inOneRun restarts from 0 each session, while bestNearMisses keeps the highest count
        // seen.
        if (!inOneRun) currentNearMissCount = GetInt("totalNearMisses", 0);
        else currentNearMissCount = 0;
    }

    public override void SessionEnd()
    {
        SaveInt("totalNearMisses", currentNearMissCount);
        SaveInt("bestNearMisses", bestNearMisses);
    }

    public override string GetDescription()
    {
        string desc = string.Empty;
        if (leftWheel && rightWheel) desc = string.Format("Near miss {0} obstacles", howMany);
        else
        {
            if (leftWheel) desc = string.Format("Near miss {0} obstacles with your left wheel", howMany);
            if (rightWheel) desc = string.Format("Near miss {0} obstacles with your right wheel", howMany);
        }
        if (inOneRun) desc += " in one run";

        return desc;
    }
    void Update()
    {
        // While invulnerable, pending detector flags are not read; they stay set until a later
        // frame calls GetNearMiss.
        if (!BotController.instance.invulnerable && wheels != null && wheels.Length > 0)
        {
            if (leftWheel && wheels[0].GetNearMiss())
                NearlyMissed(wheels[0]);

            if (rightWheel && wheels[1].GetNearMiss())
                NearlyMissed(wheels[1]);
        }

        // Not clamped: 60 misses of 50 gives 1.2.
        progress = (float)(currentNearMissCount) / (float)howMany;
        if (currentNearMissCount > bestNearMisses) bestNearMisses = currentNearMissCount;
    }

    public void NearlyMissed(NearMissDetector wheel)
    {
        wheel.exclamationPlane.renderer.enabled = true;
        // Hands DevoidUtil.InvokeLater a callback that hides the plane again, with a delay
        // argument of 1.
        DevoidUtil.InvokeLater(this, 1f, () => { wheel.exclamationPlane.renderer.enabled = false; });
        currentNearMissCount++;
    }
}

/// <summary>
/// Watches one wheel's triggers; GetNearMiss hands out each detected near miss once.
/// </summary>
public class NearMissDetector : MonoBehaviour
{
    bool enteredCollision;
    bool exitedCollision;
    bool nearlyMissed;
    Transform collidedTransform;
    public Transform exclamationPlane;

    void SessionStart()
    {
        numLivesBefore = PlayerInventory.lives;
    }

    int numLivesBefore;
    void Update()
    {
        // While a flag waits to be read, the enter and exit state is cleared and the lives
        // baseline is refreshed every frame.
        if (nearlyMissed)
        {
            enteredCollision = false;
            exitedCollision = false;
            numLivesBefore = BotController.instance.lives;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Ignored while the bot's distance is under 15 or after death.
        if (BotController.instance.distance < 15f || BotController.instance.dead) return;

        if (other.gameObject.layer == LayerMask.NameToLayer("Obstacle"))
        {
            // Lives are recorded on entry so the exit can tell whether this obstacle cost a life.
            numLivesBefore = BotController.instance.lives;
            enteredCollision = true;
            collidedTransform = other.transform;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (BotController.instance.distance < 15f || BotController.instance.dead) return;
        // Only leaving the same obstacle that was entered counts.
        exitedCollision = other.transform == collidedTransform;

        if (exitedCollision && (numLivesBefore == BotController.instance.lives)  && !BotController.instance.invulnerable)
            nearlyMissed = true;
    }

    public bool GetNearMiss()
    {
        if (nearlyMissed)
        {
            nearlyMissed = false;
            return true;
        }
        else
            return false;
    }
}
