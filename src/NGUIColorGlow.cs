/*
 * Cycles the attached UIWidget's color between minColor and maxColor once every period seconds,
 * shaped by curve through DevoidUtil.CurveLerp.
 */
using UnityEngine;

public class NGUIColorGlow : MonoBehaviour
{
    public Color minColor = Color.white;
    public Color maxColor = Color.white;
    public float period = 1.5f;
    public AnimationCurve curve;

    private float time;
    private UIWidget widget;
    
	void Start ()
    {
        widget = GetComponent<UIWidget>();
    }
	
	void Update ()
    {
        // Wrapping keeps time in [0, period), so time / period is a phase from 0 up to just below
        // 1.
        time = Mathf.Repeat( time + Time.deltaTime, period );
        widget.color = DevoidUtil.CurveLerp( minColor, maxColor, time / period, curve );
	}
}
