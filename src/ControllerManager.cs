/// <summary>
/// Finds the InControl device behind a controller id; the ids are the positions of the attached
/// devices ("0", "1", ...).
/// </summary>
public class ControllerManager : Singleton<ControllerManager> {
	/* GET DEVICE FOR CONTROLLER ID */
	public InControl.InputDevice GetDeviceForControllerId(string controllerId) {
		int index;

		//check id names an attached device
		if(int.TryParse(controllerId, out index) && index >= 0 && index < InControl.InputManager.Devices.Count) {
			return InControl.InputManager.Devices[index];
		}

		return null;
	}
}
