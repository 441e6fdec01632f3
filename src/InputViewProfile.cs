/// <summary>
/// How input from one kind of device is shown and read.
/// </summary>
public class InputViewProfile {
	public string deviceName;
	public bool switchContinueAndBack;

	public InputViewProfile(string deviceNameIn, bool switchContinueAndBackIn) {
		deviceName = deviceNameIn;
		switchContinueAndBack = switchContinueAndBackIn;
	}
}
