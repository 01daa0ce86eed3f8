/*
 * Gives one camera its own fog, ambient light, halo and flare strength. Before that camera
 * renders, the global RenderSettings values are saved and replaced with this component's values.
 * After rendering they are put back, so other cameras keep the scene's settings.
 */
using UnityEngine;

public class CameraRenderSettings : MonoBehaviour {

	public bool fog;
	public Color fogColor;
	public float fogDensity;
	
	public Color ambientLight;
	
	public float haloStrength;
	public float flareStrength;
	
	// transporters
	bool _global_fog;
	Color _global_fogColor;
	float _global_fogDensity;
	Color _global_ambientLight;
	float _global_haloStrength;
	float _global_flareStrength;
	
	bool dirty;
	
	
	void OnPreRender()
	{
		if( !enabled )
			return;
		
		_global_fog = RenderSettings.fog;
		_global_fogColor = RenderSettings.fogColor;
		_global_fogDensity = RenderSettings.fogDensity;
		
		_global_ambientLight = RenderSettings.ambientLight;
		_global_haloStrength = RenderSettings.haloStrength;
		_global_flareStrength = RenderSettings.flareStrength;
		
		RenderSettings.fog = fog;
		RenderSettings.fogColor = fogColor;
		RenderSettings.fogDensity = fogDensity;
		
		RenderSettings.ambientLight = ambientLight;
		RenderSettings.haloStrength = haloStrength;
		RenderSettings.flareStrength = flareStrength;
		
		// Marks that the globals were swapped, so OnPostRender restores only after a matching
		// OnPreRender.
		dirty = true;
	}
	
	void OnPostRender()
	{
		if( !dirty )
			return;
		
		RenderSettings.fog = _global_fog;
		RenderSettings.fogColor = _global_fogColor;
		RenderSettings.fogDensity = _global_fogDensity;
		
		RenderSettings.ambientLight = _global_ambientLight;
		RenderSettings.haloStrength = _global_haloStrength;
		RenderSettings.flareStrength = _global_flareStrength;
		
		dirty = false;
	}
	
	/// <summary>
	/// Editor Reset copies the scene's current settings as starting values.
	/// </summary>
	void Reset()
	{
		fog = RenderSettings.fog;
		fogColor = RenderSettings.fogColor;
		fogDensity = RenderSettings.fogDensity;
		
		ambientLight = RenderSettings.ambientLight;
		
		haloStrength = RenderSettings.haloStrength;
		flareStrength = RenderSettings.flareStrength;
	}
}
