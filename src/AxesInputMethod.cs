using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Polls the registered Unity axes every frame and dispatches them with a null controller id.
/// </summary>
public class AxesInputMethod : AbstractInputMethod {
	//vars
	private bool _initialized = false;
	
	//map
	private Dictionary<string, Axis> _axes;
	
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
		
		//init dictionaries
		_axes = new Dictionary<string, Axis>();
		
		//set booleans
		_initialized = true;
	}
	
	/* DESTROY */
	private void OnDestroy() {
		Cleanup();
	}
	
	/* CLEANUP */
	public void Cleanup() {
		// Throws if Init never ran, because _axes would still be null.
		_axes.Clear();
	}
	
	
	/* REGISTER AXIS */
	public virtual void RegisterAxis(string axisName, bool inverse = false, bool dispatchOnlyOnChange = true) {
		//check init
		_CheckInit();
		
		//has key already?
		if(!_axes.ContainsKey(axisName)) {
			//create new axis
			Axis axisObject = new Axis();
			// Axes are keyed by name; registering a name a second time only logs a warning.
			axisObject.axisName = axisName;
			axisObject.inverse = inverse;
			axisObject.dispatchOnlyOnChange = dispatchOnlyOnChange;
			
			//axis object
			axisObject.oldValue = 0;
			
			//set
			_axes.Add(axisName, axisObject);
		} else {
			Debug.LogWarning("Axis [" + axisName + "] already registered!");
		}
	}
	
	/* PRIVATE METHODS */
	//helpers
	private void _CheckInit() {
		if(!_initialized) {
			Init();
		}
	}
	
	/* UPDATE */
	private void Update() {
		//call update channels
		_UpdateAxis();
	}
	
	/* UPDATE AXIS */
	private void _UpdateAxis() {
		if(_axes != null) {
			foreach(Axis axisObject in _axes.Values) {
				//get axis value
				float axisValue = Input.GetAxis(axisObject.axisName);
				
				//check if inverted
				if(axisObject.inverse) {
					// Inverting happens before the change check, so oldValue holds the inverted
					// value.
					axisValue *= -1;
				}

				//check if we only want to dispatch on change, or we want to dispatch no matter what
				if(axisValue != axisObject.oldValue || !axisObject.dispatchOnlyOnChange) {
					//dispatch input
					_OnInput(axisObject.axisName, null, axisValue);
					
					//set old value
					axisObject.oldValue = axisValue;
				}
			}
		}
	}
}
