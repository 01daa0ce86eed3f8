/*
 * Keeps this UIRoot's manualHeight equal to guiToWatch's, also in edit mode, and copies only when
 * the watched value changes.
 */
using UnityEngine;

[RequireComponent(typeof(UIRoot))]
[ExecuteInEditMode()]
public class CopyGUIHeight : MonoBehaviour
{
    public UIRoot guiToWatch;
    /// <summary>
    /// Starting at -1 makes the first Update copy, unless the watched height is itself -1.
    /// </summary>
    int lastHeight = -1;
    void Update()
    {
        if (guiToWatch.manualHeight != lastHeight)
        {
            lastHeight = guiToWatch.manualHeight;
            GetComponent<UIRoot>().manualHeight = lastHeight;
        }
    }
}
