/*
 * Base for missions: subclasses set progress, and LateUpdate reports a rise to full progress to
 * SessionController. ForceCompleted pins progress at 1, and the keyed PlayerPrefs helpers keep
 * each mission's saved values apart by id.
 */
using UnityEngine;

public abstract class Mission: MonoBehaviour
{
    public int expValue = 1;
    public int typeNum = 1337;
    public int id;
    public bool binary;
    public string spriteName;

    public int minLevel;
    public int maxLevel = 9;

    [HideInInspector][SerializeField]
    protected float progress = 0f;
    private float lastProgress;
    protected bool forceCompleted = false;
    private int frameCount = 0;

    public abstract string GetDescription();

    public abstract void Reset();

    public virtual void SessionStart() {}
    public virtual void SessionEnd() {}

    public void ResetClearTimeCounter()
    {

    }
	
	/// <summary>
	/// Activating the object lets LateUpdate run and see the jump to 1.
	/// </summary>
	public void ForceCompleted() {
		forceCompleted = true;
        gameObject.SetActive(true);
	}

    /// <summary>
    /// Reports only when progress crosses from below 1 to 1 or more after the first 10 frames, so a
    /// mission already complete in those frames does not report.
    /// </summary>
    private void LateUpdate()
    {
        frameCount++;
        // smaller than 1 but is 1, so it just got done
        if (frameCount > 10 && lastProgress < 1f && GetProgress() >= 1f)
        {
            SessionController.instance.MissionComplete(this);
        }

        lastProgress = GetProgress();
    }

    public float GetProgress()
    {
        if (forceCompleted) return 1f;
        else
            return progress;
    }

    public virtual string GetProgressString()
    {
        return "Progress: " + (int)(GetProgress() * 100f) + "%";
    }

    /// <summary>
    /// Id 3 and name "totalHoles" give "_mission3_totalHoles".
    /// </summary>
    private string GetKey(string name)
    {
        return "_mission" + id + "_" + name;
    }

    protected void SaveInt(string name, int val)
    {
        PlayerPrefs.SetInt(GetKey(name), val);
    }

    protected void SaveFloat(string name, float val)
    {
        PlayerPrefs.SetFloat(GetKey(name), val);
    }

    protected int GetInt(string name, int defaultVal)
    {
        return PlayerPrefs.GetInt(GetKey(name), defaultVal);
    }

    protected  float GetFloat(string name, float defaultVal)
    {
        return PlayerPrefs.GetFloat(GetKey(name), defaultVal);

    }
}
