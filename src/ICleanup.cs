/// <summary>
/// Something that releases its listeners and references when it is done.
/// </summary>
public interface ICleanup {
	void Cleanup();
}
