/*
 * A plain object carrying a ready flag (true by default), two end-game flags and an optional owner
 * GameObject. It has no behaviour of its own, so its holders read and write these fields.
 */
using UnityEngine;

/// <summary>
/// Future class. BeginGame will return an instance of this, and end it when it is ready.
/// </summary>
public class Future
{
    public bool ready = true;
    public bool abortEndGame;
    public bool resetEndGame;
    public GameObject owner;
    
    public Future( GameObject owner=null )
    {
        this.owner = owner;
    }
}
