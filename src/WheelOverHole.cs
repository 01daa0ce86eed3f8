/*
 * Counts holes passed by chosen wheels for a mission. Update polls each selected wheel's
 * holeDetector.justGotOnHole every frame and adds one for each wheel that reports it. Counts are
 * loaded on enable and at session start and saved at session end, as a running total or per
 * session when inOneRun is set, with bestHoles tracking the highest count.
 */
using UnityEngine;

public class WheelOverHole : Mission
{
    public override string GetProgressString()
    {
        if(inOneRun)
        {
            // Per-session mode shows the best session, not the current one.
            return "Best: " + bestHoles + " / " + howMany;
        }
        else
        {
            return "Progress: " + currentHoleCount + " / " + howMany;
        }
    }

    public int howMany = 50;
    public bool inOneRun;

    public bool leftWheel;
    public bool middleWheel;
    public bool rightWheel;

    int currentHoleCount;
    int lastHoles;
    int bestHoles;
    public BotController.Wheel[] wheels;

    void FillWheels()
    {
        // Slots are left, middle, right, matching the checks in Update.
        wheels = new BotController.Wheel[3];
        wheels[0] = BotController.instance.leftWheel;
        wheels[1] = BotController.instance.middleWheel;
        wheels[2] = BotController.instance.rightWheel;
    }

    public override void Reset()
    {
        // Zeroes the saved counts as well as the live ones.
        currentHoleCount = lastHoles = bestHoles = 0;
        SaveInt("totalHoles", currentHoleCount);
        SaveInt("bestHoles", bestHoles);
        progress = 0f;
        forceCompleted = false;
    }

    void OnEnable()
    {
        if(!inOneRun) currentHoleCount = GetInt("totalHoles", 0);
        else currentHoleCount = 0;
        bestHoles = GetInt("bestHoles", 0);
    }

    public override void SessionStart()
    {
        // The wheels array is filled only here, so no holes count before a session starts.
        FillWheels();

        if (!inOneRun) currentHoleCount = GetInt("totalHoles", 0);
        else currentHoleCount = 0;
    }

    public override void SessionEnd()
    {
        SaveInt("totalHoles", currentHoleCount);
        SaveInt("bestHoles", bestHoles);
    }

    public override string GetDescription()
    {
        string desc = string.Empty;
        if (leftWheel && rightWheel && middleWheel) desc = string.Format("Go over {0} holes with any wheel", howMany);
        else
        {
            if (leftWheel) desc = string.Format("Go over {0} holes with your left wheel", howMany);
            if (rightWheel) desc = string.Format("Go over {0} holes with your right wheel", howMany);
            if (middleWheel) desc = string.Format("Go over {0} holes with your middle wheel", howMany);
        }
        if (inOneRun) desc += " in one session";

        return desc;
    }
    void Update()
    {
        // Two selected wheels reporting in the same frame add 2.
        if (wheels != null && wheels.Length > 0)
        {
            if (leftWheel && wheels[0].holeDetector.justGotOnHole)
                HitHole();

            if (middleWheel && wheels[1].holeDetector.justGotOnHole)
                HitHole();

            if (rightWheel && wheels[2].holeDetector.justGotOnHole)
                HitHole();
        }

        // Not clamped: 30 holes of 50 give 0.6, and 75 give 1.5.
        progress = (float)(currentHoleCount) / (float)howMany;
        if (currentHoleCount > bestHoles) bestHoles = currentHoleCount;
    }

    public void HitHole()
    {
        currentHoleCount++;
    }
}
