/*
 * Animates a machine on a reward screen. While isAnimating is true, cogs spin up, a pointer swings
 * to its busy angle, bulbs light in sequence and a shake grows; all of them ease back when it is
 * false. Setting levelUp makes the next Update start LevelUpCR, which shows buttons, shakes with
 * progress, pays gems and hides the buttons. Between steps it waits on the shouldShake,
 * shouldGiveMoney and endLevelUp flags set by other code. The static instance points at the most
 * recently enabled Contraption.
 */
using UnityEngine;
using System.Collections;

public class Contraption : MonoBehaviour {

    public static Contraption instance;

    /// <summary>
    /// A cog's currentSpeed stays between zero and speed, whose sign gives the spin direction.
    /// Acceleration applies while animating and drag while idle, both in degrees per second per
    /// second, since Rotate takes degrees.
    /// </summary>
    [System.Serializable]
    public class _Cog
    {
        public Transform transform;
        [HideInInspector]
        public float currentSpeed;
        public Vector3 axis = Vector3.forward;
        public float speed = 50;
        public float acceleration = 30;
        public float drag = 50;
    }
    public _Cog[] cogs;

    [System.Serializable]
    public class _Pointer
    {
        public Transform transform;
        public float restingAngle;
        [HideInInspector]
        public float currentAngle;
        public float busyAngle = 75;
        public float damping = 10;
    }
    public _Pointer pointer;

    [System.Serializable]
    public class _Bulbs
    {
        public Transform[] transforms;
        public Color lowColor;
        public Color highColor;
        public float damping = 1;
        public float period;
        [HideInInspector]
        public float currentPhase;
    }
    public _Bulbs bulbs;

    [System.Serializable]
    public class _Shaking
    {
        public Shaker.ShakeParams shakeParams;
        [HideInInspector]
        public Shaker.WorkingShake currentShake;
        public Vector3 fillAmplitude = 0.1f * Vector3.one;
        public Vector3 levelUpAmplitude = 0.2f * Vector3.one;
        public float damping = 10;
    }
    public _Shaking shaking;

    public Transform gemOrigin;
    public Transform gemTarget;
    public Transform levelUpButton;
    public Transform youGotButton;
    public UILabel youGotLabel;
    public TweenPosition contraptionPivot;
    public UIAnchor centerAnchor;
    public UISlider progressBar;

    public bool isAnimating = false;
    public bool levelUp = false;
    public bool endLevelUp = false;
    public bool gaveMoney = false;
    public bool shouldGiveMoney = false;
    public bool shouldShake = false;

    void OnEnable()
    {
        instance = this;

        pointer.currentAngle = pointer.restingAngle;

        // One long-lived shake is started here. Update and LevelUpCR only change its
        // currentAmplitude, so it has to exist before the first Update.
        shaking.currentShake = Shaker.StartShake(this, shaking.shakeParams);

        foreach (_Cog cog in cogs)
        {
            cog.currentSpeed = 0;
        }
    }

    private void LevelUp()
    {
        StartCoroutine(LevelUpCR());
    }

    /// <summary>
    /// The four flags are cleared first so values left from an earlier level-up cannot skip the
    /// waits below.
    /// </summary>
    private IEnumerator LevelUpCR()
    {
        gaveMoney = false;
        endLevelUp = false;
        shouldGiveMoney = false;
        shouldShake = false;

        // position main button
        Vector3 worldDif = centerAnchor.transform.position - contraptionPivot.transform.position;
        // Only the vertical gap from pivot to center anchor is kept. It is turned into the
        // parent's local space and added to the pivot's local position to form the TweenPosition
        // target, so the tween moves the pivot vertically to the anchor's height.
        Vector3 localDif = transform.parent.InverseTransformDirection(0, worldDif.y, 0);
        contraptionPivot.to = contraptionPivot.transform.localPosition + localDif;

        // show button
        levelUpButton.SendMessage("OnClick");

        // wait for shake time
        while (!shouldShake) { yield return null; }

        // wait for money time
        while (!shouldGiveMoney)
        {
            // Amplitude shrinks as the progress bar fills: with levelUpAmplitude 0.2 per axis and
            // sliderValue 0.25 it is 0.15, and a full bar gives zero.
            shaking.currentShake.currentAmplitude = shaking.levelUpAmplitude * (1 - progressBar.sliderValue);
            yield return null;
        }

        // je suis bouton??
        base.SendMessage("OnClick");

        // wait for 0.3s here doing nothing
        float elapsed = 0;
        // For 0.3 seconds the shake eases toward zero, using the same damping as Update.
        while (elapsed < 0.3f)
        {
            shaking.currentShake.currentAmplitude = Vector3.Lerp(shaking.currentShake.currentAmplitude,
                                                                 Vector3.zero,
                                                                 shaking.damping * Time.deltaTime);
            elapsed += Time.deltaTime;
            yield return null;
        }

        // show button
        youGotLabel.text = "you got: " + PlayerInventory.instance.cashPerLevel[PlayerInventory.currentInternalLevel];
        // The label and the gem payout both read cashPerLevel at currentInternalLevel, so the
        // amount shown is the amount given.
        youGotButton.SendMessage("OnClick");

        // give money & wait
        PlayerInventory.MakeFlyingGemsAndGiveThemSlowly(PlayerInventory.instance.cashPerLevel[PlayerInventory.currentInternalLevel],
                                                        0.5f,1,
                                                        gemOrigin, gemTarget, transform.parent, 10);
        // gaveMoney turns true 1.5 seconds after the payout starts, letting outside code see the
        // gems are under way.
        yield return new WaitForSeconds(1.5f);
        gaveMoney = true;

        // wait for external signal
        while (!endLevelUp)
        {
            yield return null;
        }

        // hide buttons
        levelUpButton.SendMessage("OnClick");
        youGotButton.SendMessage("OnClick");
    }

    private void StartAnimation()
    {
        isAnimating = true;
    }

    private void EndAnimation()
    {
        isAnimating = false;
    }

    void Update()
    {
        // cogs
        foreach (_Cog cog in cogs)
        {
            if (isAnimating)
            {
                if (cog.speed > 0)
                {
                    // Clamping to 0..speed stops overshoot. With speed 50, acceleration 30 and
                    // deltaTime 0.1, the cog gains 3 per frame and reaches 50 after about 17
                    // frames. The negative branch mirrors this within speed..0.
                    cog.currentSpeed = Mathf.Clamp(cog.currentSpeed + cog.acceleration * Time.deltaTime, 0, cog.speed);
                }
                else if (cog.speed < 0)
                {
                    cog.currentSpeed = Mathf.Clamp(cog.currentSpeed - cog.acceleration * Time.deltaTime, cog.speed, 0);
                }
            }
            else
            {
                if (cog.speed > 0)
                {
                    cog.currentSpeed = Mathf.Clamp(cog.currentSpeed - cog.drag * Time.deltaTime, 0, cog.speed);
                }
                else if (cog.speed < 0)
                {
                    cog.currentSpeed = Mathf.Clamp(cog.currentSpeed + cog.drag * Time.deltaTime, cog.speed, 0);
                }
            }

            // A cog whose speed is zero matches neither branch, keeps the zero set in OnEnable and
            // is never rotated.
            if (!Mathf.Approximately(cog.currentSpeed, 0))
            {
                cog.transform.Rotate(cog.axis, cog.currentSpeed * Time.deltaTime);
            }
        }

        // pointer
        if (isAnimating)
        {
            // Lerping by damping times deltaTime closes a fixed fraction of the remaining gap each
            // frame: damping 10 at deltaTime 0.02 closes 20 percent per frame.
            pointer.currentAngle = Mathf.Lerp(pointer.currentAngle, pointer.busyAngle, pointer.damping * Time.deltaTime);
        }
        else
        {
            pointer.currentAngle = Mathf.Lerp(pointer.currentAngle, pointer.restingAngle, pointer.damping * Time.deltaTime);
        }
        pointer.transform.localRotation = Quaternion.AngleAxis(pointer.currentAngle, Vector3.forward);

        // lights
        if (isAnimating)
        {
            // The phase advances one bulb per period seconds and wraps at the bulb count. With
            // period 0.5 and four bulbs, each bulb is lit for half a second and the loop repeats
            // every 2 seconds.
            bulbs.currentPhase += 1f / bulbs.period * Time.deltaTime;
            bulbs.currentPhase = Mathf.Repeat(bulbs.currentPhase, bulbs.transforms.Length);
        }
        else
        {
            // -0.1 floors to -1, which matches no index, so every bulb fades to lowColor while
            // idle.
            bulbs.currentPhase = -0.1f;
        }

        for (int i = 0; i < bulbs.transforms.Length; ++i)
        {
            Renderer r = bulbs.transforms[i].renderer;
            Color c = r.sharedMaterial.color;
            Color target;
            if (i == Mathf.FloorToInt(bulbs.currentPhase))
            {
                target = bulbs.highColor;
            }
            else
            {
                target = bulbs.lowColor;
            }
            // Colours fade toward their target rather than switching, at a rate set by
            // bulbs.damping.
            r.material.color = Color.Lerp(c, target, bulbs.damping * Time.deltaTime);
        }

        // shaking

        if (isAnimating)
        {
            shaking.currentShake.currentAmplitude = Vector3.Lerp(shaking.currentShake.currentAmplitude, 
                                                                 shaking.fillAmplitude, 
                                                                 shaking.damping * Time.deltaTime);
        }
        else
        {
            shaking.currentShake.currentAmplitude = Vector3.Lerp(shaking.currentShake.currentAmplitude, 
                                                                 Vector3.zero, 
                                                                 shaking.damping * Time.deltaTime);
        }

        // levelup
        if (levelUp)
        {
            // The flag is cleared before the coroutine starts, so each time levelUp is set exactly
            // one LevelUpCR begins.
            levelUp = false;
            LevelUp();
        }
    }
}
