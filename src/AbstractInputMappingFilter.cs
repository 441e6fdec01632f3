/// <summary>
/// Base mapping filter whose default Filter discards input, giving an empty action id and zero.
/// </summary>
public abstract class AbstractInputMappingFilter {
    public AbstractInputMappingFilter() {}

    public virtual void Filter(AbstractInputMethod inputMethod, string controllerIdIn, string actionIdIn, float valueIn, out string actionId, out float value) {
        actionId = string.Empty;
        value = 0;
    }
}
