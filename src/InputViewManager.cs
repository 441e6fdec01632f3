using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Holds the view profiles of the known devices, by device name.
/// </summary>
public class InputViewManager : Singleton<InputViewManager> {
	//vars
	private List<InputViewProfile> _inputViewProfiles;

	/* CONSTRUCTOR */
	public InputViewManager() {
		_inputViewProfiles = new List<InputViewProfile>();
		_inputViewProfiles.Add(new InputViewProfile("PlayStation 4 Controller", true));
	}

	/* GET INPUT VIEW PROFILE */
	public InputViewProfile GetInputViewProfile(string deviceName, bool warnIfMissing) {
		foreach(InputViewProfile p in _inputViewProfiles) {
			if(p.deviceName == deviceName) {
				return p;
			}
		}

		if(warnIfMissing) {
			Debug.LogWarning("InputViewProfile [" + deviceName + "] not found!");
		}

		return null;
	}
}
