/*
Stand-in for InControl, the controller input library: only the attached devices and their names.
*/

using System.Collections.Generic;

namespace InControl {
	/// <summary>
	/// One attached controller.
	/// </summary>
	public class InputDevice {
		public string Name { get; private set; }

		public InputDevice(string name) {
			Name = name;
		}
	}

	/// <summary>
	/// Holds the attached devices; the example or a test adds to them as a player plugs pads in.
	/// </summary>
	public static class InputManager {
		public static List<InputDevice> Devices { get; } = new List<InputDevice>();
	}
}
