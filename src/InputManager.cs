using UnityEngine;

using System;
using System.Collections.Generic;
using Steamworks;

/// <summary>
/// Gets input from the registered methods, maps input ids to action ids, runs the action ids
/// through the filters and broadcasts them; it also broadcasts every raw input.
/// </summary>
public class InputManager : MonoBehaviourSingleton<InputManager>, ICleanup {

	public event Action<string, float> action;
	public event Action<string, string, string, float> rawInput;

	//internal
	private bool _initialized = false;
	private List<InputMethodMapping> _inputMethodMappings;
	private List<AbstractInputMappingFilter> _inputMappingFilters;

	//steam
	private Callback<GameOverlayActivated_t> _gameOverlayActivated;
	
	//vars
	private bool _overlayActive;

	/* START */
    private void Start() {
		//init
        Init();
    }

	/* INIT */
	public void Init() {
		//check if initialized already
		if(_initialized) {
			return;
		}
		
		//set managing object
		UnityEngine.Object.DontDestroyOnLoad(this);
		
		//init lists
		_inputMethodMappings = new List<InputMethodMapping>();
		_inputMappingFilters = new List<AbstractInputMappingFilter>();
		
		//set booleans
		_initialized = true;
		
		//init steam callbacks
		if(SteamManager.Initialized) {
			// The overlay callback is registered only when Steam was already initialized at Init;
			// otherwise the overlay never suppresses input.
			_gameOverlayActivated = Callback<GameOverlayActivated_t>.Create(_HandleGameOverlayActivated);
		}
	}
	
	/* DESTROY */
	private void OnDestroy() {
		Cleanup();
	}
	
	/* CLEANUP */
	public override void Cleanup() {
		//call parent
		base.Cleanup();

		//remove event listeners from input mappings
		if(_inputMethodMappings != null) {
			foreach(InputMethodMapping ii in _inputMethodMappings) {
				// Unsubscribes from every input method so that destroyed methods do not call back
				// into this manager.
				ii.inputMethod.input -= _HandleInput;
			}
		}
		
		//cleanup steam
		if(_gameOverlayActivated != null) {
			_gameOverlayActivated.Unregister();
		}
	}
	
	/* ADD INPUT METHOD */
	public void AddInputMethod(AbstractInputMethod inputMethod) {
		// Adds the method with no mappings; they can come later through MapInput.
		AddInputMethod(inputMethod, null);
	}
	
	/* ADD INPUT METHOD WITH MAPPING */
	public void AddInputMethod(AbstractInputMethod inputMethod, List<InputMapping> mapping) {
		//check init
		_CheckInit();
		
		//if input method id doesn't exist, add
		if(_GetInputMethodMappingByInputMethod(inputMethod) == null) {
			//set parent
			inputMethod.transform.parent = gameObject.transform;

			//create input mapping data
			InputMethodMapping ii = new InputMethodMapping();
			ii.inputMethod = inputMethod;
			ii.mapping = new Dictionary<string, List<InputMapping>>();
			
			//add to inputmethod list
			_inputMethodMappings.Add(ii);
			
			//if mapping provided, map input
			if(mapping != null) {
				foreach(InputMapping m in mapping) {
					_MapInput(ii, m);
				}
			}
			
			//add event listener to listen to future input
			inputMethod.input += _HandleInput;
		} else {
			// Identity is by object reference, so a second object with the same id is still added.
			Debug.LogWarning("InputMethod [" + inputMethod.id + "] already added!");
		}
	}

	//mapping vars method
	public void MapInput(string inputMethodId, string inputId, string actionId) {
		//check init
		_CheckInit();

		InputMethodMapping mapping = _GetInputMethodMappingById(inputMethodId);

		//if exists
		if(mapping != null) {
			_MapInput(mapping, inputId, actionId);
		}
		//doesn't exist!
		else {
			Debug.LogError("Unknown InputMethod with ID [" + inputMethodId + "]!");
		}
	}
	
	/* MAP INPUT */
	public void MapInput(AbstractInputMethod inputMethod, string inputId, string actionId) {
		//check init
		_CheckInit();

		if(inputMethod != null) {
			InputMethodMapping mapping = _GetInputMethodMappingByInputMethod(inputMethod);

			//if exists
			if(mapping != null) {
				_MapInput(mapping, inputId, actionId);
			}
			//doesn't exist!
			else {
				Debug.LogError("Unknown InputMethod with ID [" + inputMethod.id + "]!");
			}
		} else {
			Debug.LogError("NULL InputMethod passed!");
		}
	}
	
	/* UNMAP INPUT */
	public void UnMapInput(string inputMethodId, string inputId, string actionId) {
		//check init
		_CheckInit();

		InputMethodMapping mapping = _GetInputMethodMappingById(inputMethodId);

		//if exists
		if(mapping != null) {
			_UnMapInput(mapping, inputId, actionId);
		}
		//doesn't exist!
		else {
			Debug.LogError("Unknown InputMethod with ID [" + inputMethodId + "]!");
		}
	}
	
	/* ADD INPUT MAPPING FILTER */
	public void AddInputMappingFilter(AbstractInputMappingFilter filter) {
		//check init
		_CheckInit();

		_inputMappingFilters.Add(filter);
	}
	
	/* CHECK INIT */
	private void _CheckInit() {
		if(!_initialized) {
			Init();
		}
	}
	
	/* GET INPUT METHOD MAPPING BY ID */
	private InputMethodMapping _GetInputMethodMappingById(string inputMethodId) {
		//loop through array
		foreach(InputMethodMapping ii in _inputMethodMappings) {
			// Ids are compared as strings and the first match wins, so duplicate ids make the
			// later methods unreachable by id.
			if(ii.inputMethod.id == inputMethodId) {
				return ii;
			}
		}
		
		return null;
	}

	/* GET INPUT METHOD MAPPING BY INPUT METHOD */
	private InputMethodMapping _GetInputMethodMappingByInputMethod(AbstractInputMethod inputMethodIn) {
		//loop through array
		foreach(InputMethodMapping ii in _inputMethodMappings) {
			if(ii.inputMethod == inputMethodIn) {
				return ii;
			}
		}
		
		return null;
	}

	/* MAP INPUT */
	private void _MapInput(InputMethodMapping inputMethodMapping, string inputId, string actionId) {
		_MapInput(inputMethodMapping, new InputMapping(inputId, actionId));
	}
	
	/* MAP INPUT WITH INPUT MAPPING */
	private void _MapInput(InputMethodMapping inputMethodMapping, InputMapping inputMapping) {
		//check if exists in string to list dictionary
		if(!inputMethodMapping.mapping.ContainsKey(inputMapping.inputId)) {
			// A single input id can map to several actions, and mapping the same pair twice makes
			// that action fire twice.
			inputMethodMapping.mapping.Add(inputMapping.inputId, new List<InputMapping>());
		}

		//add to string to list dictionary
		inputMethodMapping.mapping[inputMapping.inputId].Add(inputMapping);
	}
	
	/* UNMAP INPUT */
	private void _UnMapInput(InputMethodMapping inputMethodMapping, string inputId, string actionId) {
		//check if exists in string to list dictionary
		if(inputMethodMapping.mapping.ContainsKey(inputId)) {
			//create list of removables
			List<InputMapping> removeList = new List<InputMapping>();

			//loop through this mapping list
			foreach(InputMapping m in inputMethodMapping.mapping[inputId]) {
				//check if action ids match, add to remove list
				if(m.actionId == actionId) {
					// Matches are gathered first because a list cannot be changed while it is
					// being enumerated.
					removeList.Add(m);
				}
			}

			//loop through remove list
			foreach (InputMapping m in removeList) {
				//remove from actual list
				inputMethodMapping.mapping[inputId].Remove(m);
			}

			//if list count is 0, purge outer key
			if(inputMethodMapping.mapping[inputId].Count == 0) {
				// The key is dropped once its list is empty, so ContainsKey stays a true test for
				// whether anything is mapped.
				inputMethodMapping.mapping.Remove(inputId);
			}
		}
	}
	
	/* EVENT HANDLER: INPUT provided */
	protected void _OnAction(string id, float value) {
		if(action != null) {
			action(id, value);
		}
	}
	
	/* EVENT HANDLER: RAW INPUT provided */
	private void _OnRawInput(string inputMethodId, string inputId, string controllerId, float value) {
		if(rawInput != null) {
			rawInput(inputMethodId, inputId, controllerId, value);
		}
	}
	
	/* EVENT HANDLER: INPUT HANLDER */
	private void _HandleInput(AbstractInputMethod inputMethod, string inputId, string controllerId, float value) {
		//check if overlay is active
		if(_overlayActive) {
			// While the Steam overlay is open, input is dropped entirely, raw dispatch included.
			return;
		}

		//loop through all mappings
		foreach(InputMethodMapping ii in _inputMethodMappings) {
			//check if input method in the loop matches input method param
			//check if input id passed is mapped
			if(ii.inputMethod == inputMethod && ii.mapping.ContainsKey(inputId)) {
				//check each mapped action id and do default action id dispatch
				//it should always dispatch the default action if it matches
				foreach(InputMapping m in ii.mapping[inputId]) {
					//default to provide
					string localizedActionId = m.actionId;
					float localizedValue = value;
					
					//loop through all the input mapping filters
					foreach(AbstractInputMappingFilter f in _inputMappingFilters) {
						// Filters run in the order they were added, each getting the previous
						// one's output; each mapping starts again from the raw value.
						f.Filter(inputMethod, controllerId, localizedActionId, localizedValue, out localizedActionId, out localizedValue);
					}
					
					_OnAction(localizedActionId, localizedValue);
					// Each action fires twice, once plain and once with the controller id
					// appended; with a null controller id the second call repeats the plain id.
					_OnAction(localizedActionId + controllerId, localizedValue);
				}
			}
		}
		
		//always do raw dispatch
		_OnRawInput(inputMethod.id, inputId, controllerId, value);
	}
	
	/* EVENT HANDLER: STEAM OVERLAY ACTIVAVTED */
	private void _HandleGameOverlayActivated(GameOverlayActivated_t param) {
		// Steam reports the overlay state as a nonzero byte for open.
		_overlayActive = (param.m_bActive != 0) ? true : false;
	}
}
