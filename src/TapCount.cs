/*
 * Counts consecutive taps per finger id, detected at the touch phase in detectBy, and sends
 * sendMessage with the Touch to toObject when that finger's count reaches whenTapCountEquals.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapCount : MonoBehaviour
{
	public TouchPhase detectBy = TouchPhase.Began;

	public float timeWindow = 0.4f;
	/// <summary>
	/// Maximum distance between taps as a fraction of screen width and height; it is compared
	/// squared, so 0.05 allows 5% of the screen.
	/// </summary>
	public float screenRelativeWindow = 0.05f;
	public int maxTapCount = -1;

	public int whenTapCountEquals = 2;
	public GameObject toObject;
	public string sendMessage = string.Empty;

	Dictionary<int, int> tapCounts;
	Dictionary<int, float> lastTapTime;
	Dictionary<int, Vector2> lastTapPlace;

	bool shouldSendMessage;

	void Start()
	{
		tapCounts = new Dictionary<int, int>();
		lastTapTime = new Dictionary<int, float>();
		lastTapPlace = new Dictionary<int, Vector2>();

		if (sendMessage.Trim().Length > 0 && toObject != null)
			shouldSendMessage = true;
	}

	public int GetTapCount(int fingerId)
	{
		if (!tapCounts.ContainsKey(fingerId))
			return 0;
		return tapCounts[fingerId];
	}

	void Update()
	{
		foreach (var touch in Input.touches)
			if (touch.phase.Equals(detectBy))
			{
				var fingerId = touch.fingerId;

				var normPos = new Vector2(touch.position.x / Screen.width, touch.position.y / Screen.height);

				if (!tapCounts.ContainsKey(fingerId))
				{
					tapCounts[fingerId] = 1;
				}
				else
				{
					var timeElapsed = Time.time - lastTapTime[fingerId];
					var posElapsed = normPos - lastTapPlace[fingerId];
					
					// A tap that is too late, too far or past maxTapCount restarts the streak: the
					// count is zeroed and then incremented, so this tap counts as 1; with
					// maxTapCount 2, a third quick tap yields 1.
					if (timeElapsed > timeWindow || posElapsed.sqrMagnitude > screenRelativeWindow * screenRelativeWindow
					    // or stop tapping if we don't want more
					    || (maxTapCount > 0 && tapCounts[fingerId] >= maxTapCount))
						tapCounts[fingerId] = 0;

					tapCounts[fingerId]++;
				}

				// We counted!
				if (shouldSendMessage)
					if (tapCounts[fingerId] == whenTapCountEquals)
					{
						toObject.SendMessage(sendMessage, touch);
					}

				lastTapTime[fingerId] = Time.time;
				lastTapPlace[fingerId] = normPos;
			}
	}
}
