/*
 * Lets each stick report only one direction at a time, horizontal or vertical. _HandleInput caches
 * the latest raw value of each paired axis per controller. _CapInput then reads the cached raw
 * pair and the values it last emitted, and outputs one axis unchanged and the other as zero, or
 * both as zero inside the deadzone. Inputs not listed in inputIdPairs pass through untouched.
 */
using UnityEngine;

using System.Collections.Generic;

public class AnalogStickDividerFilter : AbstractFilter {
	/// <summary>
	/// Radius compared against the raw stick vector's length; with 0.6, raw (0.5, 0.3) has a
	/// squared length of 0.34, which is below 0.36, so zeros are output.
	/// </summary>
	public float deadzone = 0.6f;
	/// <summary>
	/// Weight given to whichever axis was dominant in the last output, so the chosen direction does
	/// not flip when the raw values are nearly equal.
	/// </summary>
	public float regionScaleFactor = 2f;

	public InputIdPair[] inputIdPairs = null;

	//vars
	private Dictionary<string, float> _cachedInputs;
	/// <summary>
	/// Both caches key on input id followed by controller id; this one holds the last value emitted
	/// for each axis.
	/// </summary>
	private Dictionary<string, float> _cachedFilteredInputs;

	/* INIT */
	public override void Init() {
		//check if initialized already
		if (_initialized) {
			return;
		}

		//set initialized booleana
		_initialized = true;

		_cachedInputs = new Dictionary<string, float>();
		_cachedFilteredInputs = new Dictionary<string, float>();
	}

	/* PRIVATE */
	private void _CapInput(AbstractInputMethod inputMethod, string controllerId, string horizontalInputId, string verticalInputId) {
		// Axes not yet seen read as zero.
		float horizontalRaw = 0f;
		float horizontalFiltered = 0f;
		
		if(_cachedInputs.ContainsKey(horizontalInputId + controllerId)) {
			horizontalRaw = _cachedInputs[horizontalInputId + controllerId];
		}
		
		if(_cachedFilteredInputs.ContainsKey(horizontalInputId + controllerId)) {
			horizontalFiltered = _cachedFilteredInputs[horizontalInputId + controllerId];
		}

		float verticalRaw = 0f;
		float verticalFiltered = 0f;
		
		if(_cachedInputs.ContainsKey(verticalInputId + controllerId)) {
			verticalRaw = _cachedInputs[verticalInputId + controllerId];
		}
		
		if(_cachedFilteredInputs.ContainsKey(verticalInputId + controllerId)) {
			verticalFiltered = _cachedFilteredInputs[verticalInputId + controllerId];
		}
		
		//check if it passes deadzone
		if(verticalRaw * verticalRaw + horizontalRaw * horizontalRaw > deadzone * deadzone) {
			//find region to boost
			float horizontalScaleFactor = 1f;
			float verticalScaleFactor = 1f;
			
			// A tie, including both zero before any output, leaves both factors at 1. With factor
			// 2 and horizontal last emitted, raw (0.5, 0.8) compares 1.0 against 0.8 and stays
			// horizontal.
			if(Mathf.Abs(verticalFiltered) > Mathf.Abs(horizontalFiltered)) {
				verticalScaleFactor = regionScaleFactor;
			} if(Mathf.Abs(horizontalFiltered) > Mathf.Abs(verticalFiltered)) {
				horizontalScaleFactor = regionScaleFactor;
			}
			
			//apply scale factors and compare
			if(Mathf.Abs(horizontalRaw * horizontalScaleFactor) > Mathf.Abs(verticalRaw * verticalScaleFactor)) {
				//horizontal output
				_OutputValue(controllerId, horizontalInputId, horizontalRaw);
				_OutputValue(controllerId, verticalInputId, 0f);
			} else {
				//vertical output
				_OutputValue(controllerId, horizontalInputId, 0f);
				_OutputValue(controllerId, verticalInputId, verticalRaw);
			}
		}
		//doesn't pass deadzone
		else {
			//output zeroes
			_OutputValue(controllerId, horizontalInputId, 0f);
			_OutputValue(controllerId, verticalInputId, 0f);
		}
	}

	/// <summary>
	/// Records the emitted value before dispatching, so the next _CapInput call sees which axis is
	/// currently dominant.
	/// </summary>
	private void _OutputValue(string controllerId, string inputId, float value) {
		_cachedFilteredInputs[inputId + controllerId] = value;
		_OnInput(inputId, controllerId, value);
	}

	/* PROTECTED */
	protected override void _HandleInput (AbstractInputMethod inputMethod, string inputId, string controllerId, float value) {
		//check for pairs
		if(inputIdPairs != null) {
			//loop through all id pairs
			foreach(InputIdPair p in inputIdPairs) {
				//check if horizontal id
				if(inputId == p.horizontalInputId) {
					//cache value
					_cachedInputs[inputId + controllerId] = value;
					
					//cap value
					_CapInput(inputMethod, controllerId, inputId, p.verticalInputId);
					
					//stop
					return;
				}
				//check if vertical id
				else if(inputId == p.verticalInputId) {
					//cache value
					_cachedInputs[inputId + controllerId] = value;
					
					//cap value
					_CapInput(inputMethod, controllerId, p.horizontalInputId, inputId);
					
					//stop
					return;
				}
			}
		}

		//pass along untouched value by default
		_OnInput(inputId, controllerId, value);
	}
}

/// <summary>
/// Names the two axis ids of one stick; the horizontal id is checked first within each pair, and
/// the first matching pair wins.
/// </summary>
public class InputIdPair {
	public string horizontalInputId;
	public string verticalInputId;

	public InputIdPair(string horizontalInputIdIn, string verticalInputIdIn) {
		horizontalInputId = horizontalInputIdIn;
		verticalInputId = verticalInputIdIn;
	}
}
