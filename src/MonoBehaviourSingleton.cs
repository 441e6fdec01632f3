/*
Singleton inherited from mono behaviour, registers as a component
*/

using UnityEngine;

/// <summary>
/// Lazily finds or creates the one component of type T; T has to be a WBMonoBehaviour.
/// </summary>
public class MonoBehaviourSingleton<T> : WBMonoBehaviour where T : WBMonoBehaviour {

	/* PROPERTIES */
	//main
	protected static T _instance; //must descend from mono behaviour

	//accessing
	public static T instance {
		get {
			return _GetInstance();
		}
	}

	//check if exists
	public static bool exists {
		get {
			return _instance != null;
		}
	}

	/* REMOVE INSTANCE */
	public void RemoveInstance() {
		_RemoveInstance();
	}

	/* PROTECTED */
	protected void _RemoveInstance() {
		//destroy gameobject if this class built it, else only the component
		UnityEngine.Object.Destroy(_instantiated ? _instance.gameObject : _instance);

		//unset instance
		_instance = null;
	}

	/* STATIC PRIVATE */
	//main method of the singleton
	private static bool _instantiated = false;
	private static T _GetInstance() {
		//check if mono behaviour instance doesn't exist
		if(_instance == null) {
			//check if instantiated
			if(_instantiated) {
				// Once this class has built an object itself and that instance is later gone, it
				// returns null and never rebuilds.
				return null;
			}

			//check if instance exists in heirarchy
			_instance = (T) FindObjectOfType(typeof(T));

			//if doesn't exist at all, create the gameobject
			if(_instance == null) {
				GameObject go = new GameObject();
				go.name = typeof(T).ToString();

				_instance = go.AddComponent<T>();

				_instantiated = true;
			}
		}

		// In the editor outside Play mode a GameObject built here is destroyed at once (edit mode
		// allows no other form) and null comes back, so no object is left in the scene.
		if(Application.isEditor && !Application.isPlaying)
		{
			if(_instantiated) {
				DestroyImmediate(_instance.gameObject);
			}
			_instance = null;
		}

		return _instance;
	}
}
