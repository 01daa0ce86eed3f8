/*
 * Records a click metric: on click it reports the metric name within its level (the shop item it
 * belongs to). The name is a field of its own, so setting it leaves the GameObject's name alone.
 * There is no analytics service, so the metric is written to the log.
 */
using UnityEngine;

public class UIButtonMetric : MonoBehaviour {

	public new string name;
	public string levelName;

	void OnClick(){
		if(!enabled) return;

		Debug.Log("[Metric] " + (string.IsNullOrEmpty(name) ? gameObject.name : name) + " (" + levelName + ")");
	}
}
