using UnityEngine;

/// <summary>
/// Class created to avoid editing UIButtonKeys.
/// </summary>
public class UIButtonKeysSkipIfSquashed : UIButtonKeys
{
}
