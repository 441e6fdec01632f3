using System;

using UnityEngine;

/// <summary>
/// A source of input events carrying the method itself, an input id, a controller id and a value.
/// </summary>
public abstract class AbstractInputMethod : MonoBehaviour {
	
	//events
	public event Action<AbstractInputMethod, string, string, float> input;
	
	//vars
	protected string _id = null;

	
	/* GET: ID */
	public string id {
		get { return _GetId(); }
		set { _id = value; }
	}
	
	/* PROTECTED METHODS */
	//event handlers
	protected void _OnInput(string id, string controllerId, float value) {
		if(input != null) {
			input(this, id, controllerId, value);
		}
	}

	/* GET ID */
	protected virtual string _GetId() {
		//check id
		if(string.IsNullOrEmpty(_id)) {
			// The id falls back to the concrete type name and is cached from then on.
			_id = GetType().Name;
		}
		
		return _id;
	}
}
