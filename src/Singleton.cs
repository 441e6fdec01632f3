/*
Singleton
*/

using System;

/// <summary>
/// Plain-class singleton built lazily with T's parameterless constructor on first access.
/// </summary>
public class Singleton<T> : ICleanup where T : new() {
	/* PROPERTIES */
	//main
	protected static T _instance; //default

	//accessing
	public static T instance {
		get {
			return _GetInstance();
		}
	}

	//check if exists
	public static bool exists {
		get {
			// Compares with default(T), so a T that is a value type equal to its default reads as
			// not existing.
			return !Equals(_instance, default(T));
		}
	}

	/* CLEANUP */
	public virtual void Cleanup() {}

	/* PRIVATE */
	//main method of the singleton
	private static T _GetInstance() {
		if(Equals(_instance, default(T))) {
			_instance = Activator.CreateInstance<T>();
		}
	
		return _instance;
	}
}
