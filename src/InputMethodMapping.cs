/*
 * Holds an input method and its mappings, keyed by input id.
 */
using System.Collections.Generic;

public class InputMethodMapping {
    public AbstractInputMethod inputMethod;
    public Dictionary<string, List<InputMapping>> mapping;
}
