/// <summary>
/// Per-axis settings plus the last dispatched value used for change detection.
/// </summary>
public class Axis {
	public string axisName;
	public bool dispatchOnlyOnChange;
	public bool inverse;
	public float oldValue;
}
