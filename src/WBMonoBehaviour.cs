/*
 * Base component that calls overridable Cleanup both on destroy and on application quit.
 */
using UnityEngine;

public class WBMonoBehaviour : MonoBehaviour, ICleanup {
	private void OnDestroy() {
		Cleanup();
	}

	public virtual void Cleanup() {}

	private void OnApplicationQuit() {
		Cleanup();
	}
}
