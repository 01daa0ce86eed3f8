/*
 * Disables or destroys target objects, behaviours and colliders at Start according to platform,
 * Android natural orientation, controller use and MOGA model; with no targets set, its own
 * gameObject becomes the target. Instances flagged onlyOnPortrait or onlyOnLandscape skip Disable
 * and instead register in static lists, whose renderers the manager instance toggles whenever the
 * screen aspect changes. The manager also re-runs its own Start when controller use or the MOGA
 * model changes.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlatformDisable : MonoBehaviour
{
	[System.Flags]
	public enum Platforms
	{
		Windows,
		Mac,
		WebPlayer,
		iPhone,
		iPad,
		AndroidPhone,
		AndroidTablet,
		Ouya
	}

	public bool isManager;
	public static PlatformDisable manager;
	static ScreenOrientation lastOrientation;
	
	public bool disableOnWindows;
	public bool disableOnMac;
	public bool disableOnWebPlayer;
	public bool disableOnIPhone;
	public bool disableOnIPad;
	public bool disableOnAndroidPhone;
	public bool disableOnAndroidTablet;
	public bool disableOnOuya;
	
	public bool onlyOnPortrait;
	public bool onlyOnLandscape;
	
	public bool keepEnabledIfUsingController;
	public bool disableIfUsingController;
	public bool onlyForMogaPocket;
	public bool onlyForMogaPro;
	
	public List<GameObject> targetObjects;
	public List<Behaviour> targetBehaviours;
	public List<Collider> targetColliders;
	
	static List<PlatformDisable> portraitList;
	static List<PlatformDisable> landscapeList;
	
	/// <summary>
	/// Set by any instance joining an orientation list, so the manager re-applies renderers on its
	/// next frame even without an aspect change.
	/// </summary>
	static bool shouldUpdate;
	/// <summary>
	/// -1 never approximately equals a real aspect ratio, so the manager updates orientation on its
	/// first Update.
	/// </summary>
	float lastScreenAspect = -1;
	
	static int lastMOGAModel = -1;

	/// <summary>
	/// keepEnabled is only true with keepEnabledIfUsingController while a controller is in use;
	/// then behaviours and colliders are switched on and objects kept, otherwise behaviours and
	/// colliders go off and target objects are destroyed, possibly this gameObject.
	/// </summary>
	void Disable()
	{
		var keepEnabled = false;

		// return if will be managed by orientations
		if (onlyOnPortrait || onlyOnLandscape)
			return;

		if (keepEnabledIfUsingController && SessionController.usingController)
			keepEnabled = true;

		if (targetBehaviours != null)
			foreach (var b in targetBehaviours)
				b.enabled = keepEnabled;

		if (targetColliders != null)
			foreach (var c in targetColliders)
				c.enabled = keepEnabled;

		if (targetObjects != null && !keepEnabled)
			foreach (var o in targetObjects)
				Destroy(o);
	}

	void SetRenderers(List<PlatformDisable> list, bool val)
	{
		for (var i = 0; i < list.Count; i++)
		{
			var comp = list[i];

			// Drops destroyed entries from the shared list; i-- keeps the element shifted into
			// slot i from being skipped.
			if (comp == null)
			{
				list.RemoveAt(i);
				i--;
				continue;
			}

			var renderers = DevoidUtil.GetComponentsInChildrenIncludeDisabled<Renderer>(comp.gameObject);
			
			foreach (var rend in renderers)
				rend.enabled = val;
		}
	}

	public void UpdateOrientation(bool useScreen = false)
	{
		var camera = BotController.instance.botBase.GetComponentInChildren<Camera>();
		var aspect = Camera.main.aspect;

		if (camera.enabled)
			useScreen = false;
		else
			useScreen = true;

		// Only taller than wide counts as portrait; a square or wide screen shows landscape-only
		// renderers and hides portrait-only ones.
		if (Screen.width < Screen.height)
		{
			SetRenderers(portraitList, true);
			SetRenderers(landscapeList, false);
		}
		else
		{
			SetRenderers(portraitList, false);
			SetRenderers(landscapeList, true);
		}

		camera.SendMessage("Adapt", true);
		lastOrientation = Screen.orientation;
	}

	bool lastUsingController;

	void Update()
	{
		if (isManager)
		{
			if (!Mathf.Approximately(lastScreenAspect, (float) Screen.width / Screen.height) || shouldUpdate)
			{
				UpdateOrientation();
				lastScreenAspect = (float) Screen.width / Screen.height;
				shouldUpdate = false;
			}

			if (SessionController.usingController != lastUsingController)
			{
				lastUsingController = SessionController.usingController;
				// Only the manager's own Start runs again, so only its own flags are re-evaluated
				// here.
				Start();
			}

			if (MOGAController.connectedModel != lastMOGAModel)
			{
				lastMOGAModel = MOGAController.connectedModel;
				Start();
			}
		}
	}

	void SessionStart()
	{
	}

	protected virtual void Start()
	{
		if (isManager)
			manager = this;

		if (portraitList == null)
			portraitList = new List<PlatformDisable>();

		if (landscapeList == null)
			landscapeList = new List<PlatformDisable>();

		// if the target list is empty, use own gameObject
		if (targetObjects == null || targetObjects.Count == 0)
			if (targetBehaviours == null || targetBehaviours.Count == 0)
				if (targetColliders == null || targetColliders.Count == 0)
				{
					// initialize the targetObjects array
					targetObjects = new List<GameObject>();
					// and add myself to it
					targetObjects.Add(gameObject);
				}
		
		// ANDROID

		if (disableOnAndroidPhone && AndroidNaturalOrientation.GetDeviceDefaultOrientation() == AndroidNaturalOrientation.PORTRAIT)
			Disable();

		// Phone versus tablet is told by the device's natural orientation; with both flags set,
		// the next check disables on Android whatever that orientation is.
		if (disableOnAndroidTablet && AndroidNaturalOrientation.GetDeviceDefaultOrientation() == AndroidNaturalOrientation.LANDSCAPE)
			Disable();

		if (disableOnAndroidPhone && disableOnAndroidTablet && Application.platform == RuntimePlatform.Android)
			Disable();

		// PC

		if (disableOnWindows && Application.platform == RuntimePlatform.WindowsPlayer)
			Disable();

		if (disableOnMac && Application.platform == RuntimePlatform.OSXPlayer)
			Disable();

		if (disableOnWebPlayer)
			if (Application.platform == RuntimePlatform.OSXWebPlayer
				|| Application.platform == RuntimePlatform.WindowsWebPlayer)
				Disable();

		// ORIENTATION

		if (onlyOnPortrait && !portraitList.Contains(this))
		{
			// The Contains guard stops duplicates when the manager's Start runs again.
			portraitList.Add(this);
			shouldUpdate = true;
		}

		if (onlyOnLandscape && !landscapeList.Contains(this))
		{
			landscapeList.Add(this);
			shouldUpdate = true;
		}

		// INPUT TYPES

		if (disableIfUsingController)
			if (SessionController.usingController)
				Disable();

		if (onlyForMogaPocket && MOGAController.connectedModel != MOGAController.ACTION_VERSION_MOGA)
		    Disable();

		if (onlyForMogaPro && MOGAController.connectedModel != MOGAController.ACTION_VERSION_MOGAPRO)
		    Disable();

		// Besides the model checks above, either MOGA flag also disables when no MOGA connection
		// of either kind is reported.
		if (onlyForMogaPocket || onlyForMogaPro)
		{
			if (!MOGAController.isConnected && !MOGAController.isConnectedAsHID)
				Disable();
		}
	
	}
}
