using UnityEngine;

using System;

// This component should be a "personal" component, on a seperate gameobject
// and not one that is shared
public class FPSTracker : MonoBehaviourSingleton<FPSTracker> {
	/// <summary>
	/// FPS is averaged over half-second windows; for example, 30 frames at 60 fps in one window
	/// gives fps = 60.
	/// </summary>
	private const float _UPDATE_INTERVAL = 0.5f;

	public event Action<float> fpsUpdated;

	//vars
	public bool showFpsCounter = false;

	//counter vars
	public string fpsCounterPrefix = "Current FPS: ";
	public string fpsCounterPostfix = string.Empty;

	private float _intervalFrames = 0.0f;
	private float _intervalAccumulatedFPS = 0.0f;
	private float _intervalTimeLeft = 0.0f;

	//fps counter read-only
	public float fps {
		get; private set;
	}

	public float rawFps {
		get; private set;
	}

	//fps counter read-only
	public uint totalFrames {
		get; private set;
	}

	//fps counter read-only
	public float totalAccumulatedFPS {
		get; private set;
	}

	private GUIStyle _fpsStyle;
	private Rect _fpsRect;

	//internal vars
	private bool _initialized = false;

	/* START */
	private void Start() {
		//init
		_Init();
	}

	/* INIT */
	private void _Init() {
		//check
		if(_initialized) {
			return;
		}

		// Kept across scene loads, so only one tracker should be in play.
		UnityEngine.Object.DontDestroyOnLoad(this);

		//create style
		_fpsStyle = new GUIStyle();

		GUIStyleState textStyleState = new GUIStyleState();
		textStyleState.background = null;
		textStyleState.textColor = Color.white;

		//set text style colors
		_fpsStyle.normal = textStyleState;
		_fpsStyle.active = textStyleState;

		//set text style text sizes
		_fpsStyle.fontSize = 15;

		//set rect
		_fpsRect = new Rect(10, 10, 200, 200);

		Reset();
	}

	/* CLEANUP */
	public override void Cleanup() {}

	/* RESET */
	public void Reset() {
		totalFrames = 0;
		totalAccumulatedFPS = 0;
		_ResetIntervals();
	}

	/* ON GUI */
	private void OnGUI() {
		if(showFpsCounter) {
			GUI.TextField(_fpsRect, fpsCounterPrefix + string.Format("{0:F2}", fps) + fpsCounterPostfix, _fpsStyle);
		}
	}

	/* UPDATE */
	private void Update() {
		//update vals
		totalFrames++;
		// Real frame time, unscaled, so a pause (timeScale 0) neither divides zero by zero nor
		// holds the window open.
		totalAccumulatedFPS += 1f/Time.unscaledDeltaTime;
		rawFps = 1f/Time.unscaledDeltaTime;

		//update interval counters
		_intervalTimeLeft -= Time.unscaledDeltaTime;
		_intervalAccumulatedFPS += 1f/Time.unscaledDeltaTime;
		_intervalFrames++;

		//check if it's time to calculate new fps & update ui label
		if(_intervalTimeLeft <= 0.0f) {
			// Averages the per-frame rates in the window, not frames divided by elapsed time.
			fps = _intervalAccumulatedFPS/_intervalFrames;

			_OnFPSUpdated();
			
			_ResetIntervals();
		}
	}

	/* RESET INTERVALS */
	private void _ResetIntervals() {
		_intervalFrames = 0.0f;
		_intervalAccumulatedFPS = 0.0f;
		// Adds to the time left rather than resetting it, so any overshoot of the last window
		// comes off the next one.
		_intervalTimeLeft += _UPDATE_INTERVAL;
	}

	/* HANDLER: ON FPS UPDATED */
	private void _OnFPSUpdated() {
		if(fpsUpdated != null) {
			fpsUpdated(fps);
		}
	}
}
