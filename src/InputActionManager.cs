using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Keeps the input layers and activates only the topmost one; a default layer with priority 0 is
/// made at construction.
/// </summary>
public class InputActionManager : Singleton<InputActionManager> {
	//read-only
	public InputActionLayer inputLayer { get; private set; }

	//configs
	public bool inputEnabled {
        get {
            return _inputEnabled;
        } set {
            _SetInputEnabled(value);
        }
    }

	//vars
	private List<InputActionLayer> _inputActionLayers;

	private bool _inputEnabled = true;

	/* CONSTRUCTOR */
	public InputActionManager() {
		//init input layers
		_inputActionLayers = new List<InputActionLayer>();

		//create default input layer
		GetNewInputLayer(0);
	}

	/* CLEANUP */
	public override void Cleanup() {}

	/* GET NEW INPUT LAYER */
	public InputActionLayer GetNewInputLayer(int priority = 0) {
		//create new
		InputActionLayer newInputLayer = new InputActionLayer(priority);

		//add to list
		_inputActionLayers.Add(newInputLayer);

		//update current layer
		_UpdateCurrentLayer();

		return newInputLayer;
	}

	/* GET EXISTING INPUT LAYER */
	public InputActionLayer GetExistingInputLayer(int priority) {
		InputActionLayer layer = null;

		for(int i=0; i<_inputActionLayers.Count; i++) {
			InputActionLayer l = _inputActionLayers[i];

			// No break, so when several layers share a priority the last one added is returned.
			if(l.priority == priority) {
				layer = l;
			}
		}

		return layer;
	}

	/* CLEAR INPUT LAYER */
	public void ClearInputLayer(InputActionLayer layer) {
		//remove from list
		if(_inputActionLayers.Contains(layer)) {
			_inputActionLayers.Remove(layer);
		}

		//call cleanup
		layer.Cleanup();

		//update current layer
		_UpdateCurrentLayer();
	}

	/* UPDATE CURRENT LAYER */
	private void _UpdateCurrentLayer() {
		//get current layer
		InputActionLayer currentLayer = null;
		// Starts at -1, so layers with negative priority are never chosen.
		int currentLayerPriority = -1;

		//find topmost layer
		for(int i=0; i<_inputActionLayers.Count; i++) {
			InputActionLayer l = _inputActionLayers[i];

			// Using >= lets the most recently added layer win among equal priorities.
			if(l.priority >= currentLayerPriority) {
				currentLayer = l;
				currentLayerPriority = l.priority;
			}
		}

		//loop through layers, set active flag
		for(int i=0; i<_inputActionLayers.Count; i++) {
			InputActionLayer l = _inputActionLayers[i];

			//set false by default, then set to true only on the current active layer
			l.active = false;
			if(l == currentLayer) {
				// With input disabled the top layer still becomes inputLayer but stays inactive,
				// so no layer forwards input.
				l.active = true && _inputEnabled;

				//set readonly
				inputLayer = l;
			}
		}
	}

	/* SET INPUT ENABLED */
	private void _SetInputEnabled(bool value) {
		//set
		_inputEnabled = value;

		//update layer
		_UpdateCurrentLayer();
	}
}
