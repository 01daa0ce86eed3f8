/*
 * Mission with a fixed message; Reset only clears forced completion.
 */
using UnityEngine;

public class NoMoreMissions : Mission
{
    public override string GetDescription()
    {
        return "No more missions at this moment!";
    }

    public override void Reset()
    {
        forceCompleted = false;
    }
}
