/*
 * Counts sessions started, stored in PlayerPrefs under "containerDoorsBlasted", and turns them
 * into clamped progress.
 */
using UnityEngine;

public class PlayNGames : Mission
{
    public int howMany;

    int numGames;

    public override void Reset()
    {
        numGames = 0;
        SaveInt("containerDoorsBlasted", numGames);
        progress = 0f;
        forceCompleted = false;
    }

    void OnEnable()
    {
        numGames = GetInt("containerDoorsBlasted", 0);
    }

    public override void SessionStart()
    {
        // Reads the saved value before adding 1, so each session start raises the stored count by
        // exactly one.
        numGames = GetInt("containerDoorsBlasted", 0);
        numGames++;
        SaveInt("containerDoorsBlasted", numGames);
    }

    public override string GetDescription()
    {
        return string.Format("Blast the container {0} times", howMany);
    }

    public override string GetProgressString()
    {
        return "Progress: " + numGames + " / " + howMany;
    }

    void Update()
    {
        // E.g. 3 of 5 gives 0.6; counts past howMany stay at 1.
        progress = Mathf.Clamp01((float)numGames / (float)howMany);
    }
}
