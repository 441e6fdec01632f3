/*
 * Base for commands that finish later: subclasses implement Execute and report completion through
 * _CommandDone. A SUCCESS status goes to the resultCallback listeners and FAILED goes to the
 * errorCallback listeners. Coroutines started by a command run on one shared hidden GameObject,
 * created on first use and kept across scene loads, so a command need not be a component itself.
 * Cleanup drops all callback listeners.
 */
using UnityEngine;

using System;
using System.Collections;

public abstract class AbstractCommand : ICommand, ICleanup {
	public const string SUCCESS = "Success";
	public const string FAILED = "Failed";

	/// <summary>
	/// Static, so every command subclass shares one helper; it stays null until coroutineHelper is
	/// first read.
	/// </summary>
	private static MonoBehaviour _coroutineHelper = null;

	public event Action<object> resultCallback;
	public event Action<object> errorCallback;

	/* CONSTRUCTOR */
	public AbstractCommand(Action<object> resultCallbackIn = null, Action<object> errorCallbackIn = null) {
		//callbacks
		resultCallback += resultCallbackIn;
		errorCallback += errorCallbackIn;
	}

	/* GET: COROUTINE HELPER */
	public MonoBehaviour coroutineHelper {
		get { return _GetCoroutineHelper(); }
	}

	/* CLEANUP */
	public virtual void Cleanup() {
		ClearCallbacks();
	}

	/* EXECUTE */
	public abstract void Execute();

	/* CLEAR CALLBACKS */
	public void ClearCallbacks() {
		resultCallback = null;
		errorCallback = null;
	}

	/* COMMAND DONE */
	protected virtual void _CommandDone(string status, object data = null) {
		// Status is compared as a string, so any value other than SUCCESS or FAILED completes with
		// no callback at all.
		if(status == SUCCESS) {
			_OnResultCallback(data);
		} else if(status == FAILED) {
			_OnErrorCallback(data);
		}
	}


	/* START COROUTINE */
	protected void StartCoroutine(IEnumerator routine) {
		coroutineHelper.StartCoroutine(routine);
	}

	/* EVENT CALLBACK: ON RESULT */
	protected virtual void _OnResultCallback(object data) {
		if(resultCallback != null) {
			resultCallback(data);
		}
	}

	/* EVENT CALLBACK: ON ERROR */
	protected virtual void _OnErrorCallback(object data) {
		if(errorCallback != null) {
			errorCallback(data);
		}
	}

	/* GET COROUTINE HELPER */
	private MonoBehaviour _GetCoroutineHelper() {
		// DontDestroyOnLoad keeps the helper, and so its running coroutines, alive across scene
		// changes.
		if(_coroutineHelper == null) {
			GameObject coroutineHelperGo = new GameObject();
			coroutineHelperGo.name = "_AbstractCommandCoroutineHelper";
			_coroutineHelper = (MonoBehaviour) coroutineHelperGo.AddComponent(typeof(WBMonoBehaviour));
			UnityEngine.Object.DontDestroyOnLoad(coroutineHelperGo);
		}

		return _coroutineHelper;
	}
}
