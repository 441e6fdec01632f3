using System;

/// <summary>
/// A unit of work for a CommandQueue: Execute starts it, and it answers through exactly one of the
/// two callbacks.
/// </summary>
public interface ICommand : ICleanup {
	event Action<object> resultCallback;
	event Action<object> errorCallback;

	void Execute();
}
