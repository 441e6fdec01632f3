/// <summary>
/// Pairs one input id with one action id it triggers.
/// </summary>
public class InputMapping {
    public string inputId;
    public string actionId;
    
    public InputMapping(string inputIdIn, string actionIdIn) {
        inputId = inputIdIn;
        actionId = actionIdIn;
    }
}
