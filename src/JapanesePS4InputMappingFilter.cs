/*
 * Swaps the CONTINUE and BACK action ids when the current language is jp and the input view
 * profile for the controller's device has switchContinueAndBack set. Every other action or
 * language, and any missing device or profile, passes the id and value through unchanged. It runs
 * as one step in InputManager's filter chain, so its output id is what later filters and action
 * listeners see.
 */
using UnityEngine;

public class JapanesePS4InputMappingFilter : AbstractInputMappingFilter {
    public JapanesePS4InputMappingFilter() : base() {}

    public override void Filter(AbstractInputMethod inputMethod, string controllerIdIn, string actionIdIn, float valueIn, out string actionId, out float value) {
        //set to provided default val
        actionId = actionIdIn;
        value = valueIn;

        //check if actionIdIn is CONTINUE or BACK
        if(actionIdIn == "CONTINUE" || actionIdIn == "BACK") {
            //check if language is JP
            if(LanguageManager.instance.currentLanguage == "jp") {
                //change ids to specified
                InControl.InputDevice device = ControllerManager.instance.GetDeviceForControllerId(controllerIdIn);

                //check device
                if(device != null) {
                    InputViewProfile profile = InputViewManager.instance.GetInputViewProfile(device.Name, false);

                    if(profile != null) {
                        if(profile.switchContinueAndBack) {
                            if(actionIdIn == "CONTINUE") {
                                actionId = "BACK";
                            }
                            // Both checks read actionIdIn, the unswapped input, so a swap made by
                            // the first check is not undone by the second.
                            if(actionIdIn == "BACK") {
                                actionId = "CONTINUE";
                            }
                        }
                    }
                }
            }
        }
    }
}
