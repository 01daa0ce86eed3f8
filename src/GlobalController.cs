/*
 * Holds game-wide state and settings as statics and keeps the screen awake once gameplay starts.
 * Each frame it advances milestone indices for elapsed real time and bot distance, restores UI
 * selection at end of game, and keeps a public time scale in sync with Time.timeScale.
 */
using UnityEngine;

public class GlobalController : MonoBehaviour {
    public static GlobalController instance;

    public enum GameState {Landing, Gameplay, Paused, EndGame};
    static GameState _gameState = GameState.Landing;
    public static GameState gameState {
        get { return _gameState; }
        set {
            _gameState = value;
            if (value == GameState.Gameplay) {
                Screen.sleepTimeout = SleepTimeout.NeverSleep;
            }
        }
    }

    public static bool showLandingScreen = true;
    public static bool showFPS = true;


    public static bool showFlash = false;


    static bool PlaytomicInitted = false;
    float lastStartTime = 0;
    int nextTimeMark = 0;
    int nextDistanceMark = 0;
    /// <summary>
    /// The huge last entry ends each mark list, so the index only advances while a real threshold
    /// is passed.
    /// </summary>
    int[] gameTimeMarks = {1,2,5,10,15,20,30,60,999999999};
    int[] distanceMarks = {100,200,300,500,800,1000,1500,2000,3000,999999999};

    GameObject lastSelectedObject = null;

    void OnApplicationPause(bool paused){
        // Pausing or resuming restarts the elapsed-time count from zero.
        lastStartTime = Time.realtimeSinceStartup;
        nextTimeMark = 0;
    }


    public float timeScale = 1.0f;
    float _lastTimeScale = 1.0f;
    void Update () {
        if (!BotController.instance) return;
        float gameMinutes = (Time.realtimeSinceStartup-lastStartTime)/60;
        // The index advances at most one mark per frame; at 3 minutes with index 1 (mark 2), it
        // moves to index 2 (mark 5).
        if (gameMinutes > gameTimeMarks[nextTimeMark]) nextTimeMark++;
        if (BotController.instance.distance>distanceMarks[nextDistanceMark]) nextDistanceMark++;

        if (UICamera.selectedObject) {
            lastSelectedObject = UICamera.selectedObject;
        }
        else if (gameState == GameState.EndGame && lastSelectedObject){
            UICamera.selectedObject = lastSelectedObject;
        }
        else {
            lastSelectedObject = null;
        }

        //Pause and Unpause game
        if (timeScale != _lastTimeScale) {
            _lastTimeScale = timeScale;
            Time.timeScale = timeScale;
        }
        // If other code changed Time.timeScale, the field follows it.
        if (Time.timeScale != timeScale) {
            timeScale = Time.timeScale;
            _lastTimeScale = Time.timeScale;
        }
    } 

	void Awake () {
        foreach (string s in Input.GetJoystickNames()) {
            Debug.Log("connected joystick: " + s);
        }

	    instance = this;

        if (!PlaytomicInitted) {
            PlaytomicInitted = true;
        }
    }
    

}
