/*
 * Runs the switch from the title screen to gameplay. GameStart, called directly or through the
 * start flag, sets the gameplay state and launches one coroutine that runs the whole sequence
 * once, guarded by started. With the landing screen, the title widgets fade, and the start camera
 * backs away along an iTween path, then flies to the gameplay camera while turning toward its
 * rotation. Without it, the cameras swap at once. Both paths then schedule the explosion, reset
 * the run, drop the player in over playerFallTime, broadcast SessionStart and SessionStartFinal,
 * and show the HUD once no tutorial is running.
 */
using UnityEngine;
using System.Collections;

public class StartScript : MonoBehaviour {
	
	public static StartScript instance;
	
	public Rigidbody[] bodiesToExplode;
	public Transform explosionOrigin;
	public float explosionForce = 100.0f;
	public float playerFinalY = 0.5f;
	/// <summary>
	/// Total time for the drop into the run, shared by the player fall and the start camera
	/// approach.
	/// </summary>
	public float playerFallTime;
	public AnimationCurve playerFallCurve;
	public AnimationCurve playerSpeedCurve;
	public Camera startCamera;
	public Camera gameplayCamera;
	public Camera laptopScreenCamera;
	public float cameraHoverTime = 1.6f;
	/// <summary>
	/// How far the start camera backs away along its own forward axis before moving forward along
	/// world z.
	/// </summary>
	public float cameraRetreatDistance = 1.5f;
	public float warmupTime = 1.0f;
	public AnimationCurve cameraRotationCurve;
	public GameObject startTrigger;
	public GameObject particles;
	
	public UIWidget[] titleHUDtoFade;
	public GameObject[] titleHUDtoDisable;
	public UIWidget[] gameHUDtoFade;
	public Renderer[] gameHUDtoFadeMesh;
	public GameObject[] gameHUDtoEnable;
	public UIWidget[] jumpHUDtoFade;
	public Renderer[] jumpHUDtoFadeMesh;
	public GameObject[] jumpHUDtoEnable;
	public GameObject pulldownStuff;
	public float playerStartSpeed = 10.0f;
	public float playerStartAcceleration = 0.2f;
	public float playerStartY = 5.26f;
	public Shaker.ShakeParams explosionShake;
	public Shaker.ShakeParams botLandingShake;
	public bool start = false;
	public bool started = false;
	/// <summary>
	/// Frame time already used by GameStartCR before the fall starts; it is subtracted from
	/// playerFallTime so the fall and the approach end together.
	/// </summary>
	float waitedTime = 0.0f;
	
	void OnEnable()
	{
		// Set on every enable, so the most recently enabled instance is the one held in the static
		// field.
		instance = this;
	}
	
	void Start ()
	{
		startCamera.enabled = true;
		gameplayCamera.enabled = false;
		
		// With the landing screen turned off, the start trigger is clicked at once, so play begins
		// without waiting for input.
		if(!GlobalController.showLandingScreen)
		{
			startTrigger.SendMessage("OnClick");
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Setting start from outside runs GameStart on the next frame; the flag is cleared first,
		// so it fires only once.
		if(start)
		{
			start = false;
			GameStart();
		}
		if(!started)
		{
			// Keeps the laptop camera rendering until the run begins.
			laptopScreenCamera.enabled = true;
		}

	}
	
	public void GameStart()
	{
		GlobalController.gameState = GlobalController.GameState.Gameplay;
		StartCoroutine(GameStartCR());
	}
	
	IEnumerator FadeGUIWidgetCR(UIWidget widget, float timeToFade, float startAlpha=1, float endAlpha=0)
	{
		if(!widget)
			yield break;
		if(Mathf.Abs(widget.alpha - endAlpha) < 0.001f)
		{
			widget.alpha = endAlpha;
			yield break;
		}
		
		float time = 0;
		while(time < timeToFade)
		{
			time += Time.deltaTime;
			float t = time / timeToFade;
			widget.alpha = Mathf.Lerp(startAlpha, endAlpha, t);
			yield return null;
		}
		
		widget.alpha = endAlpha;
	}
	
	IEnumerator FadeMeshCR(Renderer mesh, float timeToFade, float startAlpha=1, float endAlpha=0)
	{
		float time = 0;
		// Checks the shared material, so the copy below is only made when a fade is needed.
		if(Mathf.Abs(mesh.sharedMaterial.color.a - endAlpha) < 0.001f)
		{
			yield break;
		}
		
		mesh.gameObject.active = true;
		// Unity's material property gives this renderer its own material instance, so the fade
		// does not change other renderers using the shared one.
		Material newMaterial = mesh.material;
		Color col;
		while(time < timeToFade)
		{
			time += Time.deltaTime;
			float t = time / timeToFade;
			float alpha = Mathf.Lerp(startAlpha, endAlpha, t);
			col = newMaterial.color;
			col.a = alpha;
			newMaterial.color = col;
			yield return null;
		}
		
		col = newMaterial.color;
		col.a = endAlpha;
		newMaterial.color = col;
	}
	
	IEnumerator DoCameraRotationCR(float totalTime)
	{
		float time = 0.0f;
		Vector3 startAngle = startCamera.transform.rotation.eulerAngles;
		while(time < totalTime)
		{
			time += Time.deltaTime;
			float t = time / totalTime;
			// The target is read every frame, so the camera follows the gameplay camera's rotation
			// even if it changes during the turn.
			startCamera.transform.rotation = Quaternion.Euler(DevoidUtil.CurveLerp(startAngle, gameplayCamera.transform.rotation.eulerAngles, t, cameraRotationCurve));
			
			yield return null;
		}
	}
	
	IEnumerator DoPlayerStartCR(float fallTime, float finalSpeed)
	{
		// Waits one frame before reading BotController.instance and moving the player.
		yield return null;
		BotController player = BotController.instance;
		
		float time = 0;
		float startY = playerStartY;
		while(time < fallTime)
		{
			time += Time.deltaTime;
			float t = time / fallTime;
			Vector3 pos = player.transform.position;
			pos.y = DevoidUtil.CurveLerp(playerFinalY, startY, t, playerFallCurve);
			player.transform.position = pos;
			// Speed comes only from the curve here; GameStartCR sets acceleration to zero for the
			// whole fall.
			player.speed = playerSpeedCurve.Evaluate(t) * finalSpeed;
			yield return null;
		}
	}
	
	public IEnumerator ShowHudCR()
	{
		foreach(UIWidget widget in gameHUDtoFade)
		{
			StartCoroutine(FadeGUIWidgetCR(widget, 0.3f, 0.0f, 1.0f));
		}
		foreach(Renderer mesh in gameHUDtoFadeMesh)
		{
			StartCoroutine(FadeMeshCR(mesh, 0.3f, 0.0f, 1.0f));
		}
		
		// Called at the start of the fade, 0.3 s before the objects below are enabled.
		SessionController.instance.ToggleHUD();
		yield return new WaitForSeconds(0.3f);
		foreach(GameObject obj in gameHUDtoEnable)
		{
			obj.active = true;
			// Objects without an Init method are allowed.
			obj.SendMessage("Init", SendMessageOptions.DontRequireReceiver);
		}		
	}
	
	IEnumerator CameraApproachCR(float time)
	{
		Vector3 startPos = startCamera.transform.position;
		Vector3 endPos = gameplayCamera.transform.position;
		float peakY = 2;
		float elapsed = 0;
		while(elapsed < time)
		{
			elapsed += Time.deltaTime;
			float t = elapsed/time;
			
			// The power of 0.7 moves the camera faster early on: at t = 0.5 it has covered about
			// 0.62 of the way.
			Vector3 currentPos = Vector3.Lerp(startPos, endPos, Mathf.Pow(t, 0.7f));
			// endPos was captured at the start, so this adds any z travel of the gameplay camera
			// since then.
			currentPos.z += (gameplayCamera.transform.position.z - endPos.z);
			
			// 4(t − t²) is 0 at both ends and 1 at t = 0.5, so the camera rises by up to peakY = 2
			// mid-flight.
			currentPos.y += peakY * (t-t*t) * 4;
			
			startCamera.transform.position = currentPos;
			yield return null;
		}
	}
	
	void StartCameraApproach()
	{
		// Called by iTween when the hover path completes; the approach gets only the part of the
		// fall time not already used.
		StartCoroutine(CameraApproachCR(playerFallTime - waitedTime));
	}
	
	IEnumerator GameStartCR()
	{
		if(started)
			yield break;
		started = true;
		BotController player = BotController.instance;
		if(GlobalController.showLandingScreen)
		{
			SoundTable.PlaySound("alarm");
			foreach(UIWidget widget in titleHUDtoFade)
			{
				if(widget != null && widget.gameObject != null)
				{
					// Copies the loop variable so each delayed lambda hides its own widget, not
					// whatever the shared foreach variable holds when it runs.
					UIWidget thisOne = widget;
					StartCoroutine(FadeGUIWidgetCR(thisOne, 0.5f, 1.0f, 0.0f));
					DevoidUtil.InvokeLater(this, 0.5f, ()=>{thisOne.gameObject.active = false;});
				}
				
			}
			yield return new WaitForSeconds(warmupTime*0.5f);
			SoundTable.PlaySound("motor start");
			yield return new WaitForSeconds(warmupTime*0.5f);
			
			// Three points: the current position, backed off along the camera's view, then pushed
			// forward along world z by the same distance.
			Vector3[] path = new Vector3[] { startCamera.transform.position,
				(startCamera.transform.position - cameraRetreatDistance*startCamera.transform.forward),
				(startCamera.transform.position - cameraRetreatDistance*startCamera.transform.forward + cameraRetreatDistance*Vector3.forward),};
			iTween.MoveTo(startCamera.gameObject, iTween.Hash("path", path, "time", cameraHoverTime, "easetype", iTween.EaseType.easeInSine, "onComplete", "StartCameraApproach", "onCompleteTarget", gameObject));
			// The turn spans both the hover and the approach, ending when the fall does.
			StartCoroutine(DoCameraRotationCR(cameraHoverTime + playerFallTime));
			yield return new WaitForSeconds(cameraHoverTime);
		}
		else
		{
			foreach(UIWidget widget in titleHUDtoFade)
			{
				widget.gameObject.active = false;
			}
			foreach(GameObject obj in titleHUDtoDisable)
				NGUITools.SetActive(obj, false);
			
			startCamera.gameObject.active = false;
			gameplayCamera.enabled = true;
			laptopScreenCamera.enabled = false;
		}
		
		laptopScreenCamera.enabled = false;
		// Runs 0.3 s later on both paths, while the reset and the fall continue.
		DevoidUtil.InvokeLater(this, 0.3f,
			()=>{
				foreach(Rigidbody body in bodiesToExplode)
				{
					body.AddExplosionForce(explosionForce, explosionOrigin.position, 100.0f);
					particles.active = true;
				}
				SoundTable.PlaySound("explosion");
				Shaker.Shake(this, explosionShake);
			});
				
		BotController.instance.audio.enabled = true;
		
		// Each of the two frames skipped below is added, so the fall takes playerFallTime minus
		// those frames, e.g. 2 − 2 × 0.016 = 1.968 s.
		waitedTime = 0.0f;
		yield return null;
		waitedTime += Time.deltaTime;
		BotController.instance.ResetInventory();
		BotController.instance.distance = 0;
		BotController.instance.scrapMetal = 0;
		PlayerInventory.instance.ReloadDecorations();
		// Turns on the decorations queued for this run; the list is cleared near the end, so they
		// apply to one run only.
		foreach(string utilName in PlayerInventory.utilitiesDueNextRun)
		{
			PlayerInventory.FindDecoration(BotController.instance, utilName).enabled = true;
		}
		yield return null;
		waitedTime += Time.deltaTime;
		// Sent after the inventory and counters are reset, so receivers see the fresh run state.
		foreach(GameObject obj in FindObjectsOfType(typeof(GameObject)))
		{
			obj.SendMessage("SessionStart", SendMessageOptions.DontRequireReceiver);
		}
		
		player.running = true;
		player.dead = false;
		
		float startSpeed = playerStartSpeed;
		float startAcceleration = playerStartAcceleration;
		// Zero during the fall, so only playerSpeedCurve drives speed until the player lands.
		player.acceleration = 0;
		yield return StartCoroutine(DoPlayerStartCR(playerFallTime - waitedTime, startSpeed));
		// The fall is over, so the view switches to the gameplay camera and the start acceleration
		// and speed take over.
		startCamera.gameObject.active = false;
		gameplayCamera.enabled = true;
		laptopScreenCamera.enabled = false;
		player.acceleration = startAcceleration;
		player.speed = startSpeed;
		BotAnatomy anatomy = player.GetComponent<BotAnatomy>();
		anatomy.PerturbLeg(anatomy.leftLeg, 8, 0.2f);
		anatomy.PerturbLeg(anatomy.middleLeg, 10, 0.25f);
		anatomy.PerturbLeg(anatomy.rightLeg, 8, 0.2f);
		bool deferHud = false;
		// A tutorialStage of -1 means no tutorial, so the HUD appears now; otherwise it waits
		// until the loop below sees the stage drop below 0.
		if(PlayerInventory.tutorialStage == -1)
		{
			StartCoroutine(ShowHudCR());
		}
		else
		{
			deferHud = true;
		}
		
		BotController.instance.inputEnabled = true;
		NGUITools.SetActive(pulldownStuff, false);
		
		foreach(GameObject obj in FindObjectsOfType(typeof(GameObject)))
		{
			obj.SendMessage("SessionStartFinal", SendMessageOptions.DontRequireReceiver);
		}
		PlayerInventory.utilitiesDueNextRun.Clear();
		
		Shaker.Shake(this, botLandingShake);
		
		// Later calls to Start will click the trigger at once and skip the intro.
		GlobalController.showLandingScreen = false;
		while(PlayerInventory.tutorialStage >= 0)
		{
			yield return null;
		}
		if(deferHud)
		{
			// Distance covered while the tutorial ran is cleared before the HUD shows.
			BotController.instance.distance = 0;
			StartCoroutine(ShowHudCR());
		}
	}
}
