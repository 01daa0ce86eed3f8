/*
 * Shows one of the sign's labels and blinks it on for onTime and off for offTime, choosing and
 * restarting on Reset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TrafficSign : MonoBehaviour
{
    public GameObject[] labels;
    public Transform signPivot;

    public float onTime = 1f;
    public float offTime = 0.5f;

    /// <summary>
    /// Static, so all signs share it: successive Resets across signs step through label indices 0,
    /// 1, 2 and wrap.
    /// </summary>
    static int currentLabel = -1;

    void Reset()
    {
        currentLabel = (currentLabel + 1) % labels.Length;

        StopAllCoroutines();

        foreach (GameObject label in labels)
        {
            label.SetActive(false);
        }

        StartCoroutine(BlinkCR(labels[currentLabel]));
    }

    IEnumerator BlinkCR(GameObject label)
    {
        while (true)
        {
            label.SetActive(true);
            yield return new WaitForSeconds(onTime);
            // An offTime of 0.0001 or less keeps the label lit.
            if (offTime > 0.0001f)
            {
                label.SetActive(false);
                yield return new WaitForSeconds(offTime);
            }
        }
    }
}
