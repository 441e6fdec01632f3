/*
 * Relays InputManager's mapped actions and raw input to its own listeners only while active is
 * true. InputActionManager sets active on the highest-priority layer. Each layer subscribes to the
 * InputManager singleton when it is constructed, which creates that manager if none exists.
 * Cleanup unsubscribes only if the manager still exists.
 */
using System;

using UnityEngine;

public class InputActionLayer : ICleanup {
    //events
    public event Action<string, float> action;
    public event Action<string, string, string, float> rawInput;

    //vars
    public bool active = false;

    //read-only vars
    public int priority { get; private set; }
    public int layerId { get; private set; }

    //static
    private static int _ID = 0;

    /* CONSTRUCTOR */
    public InputActionLayer(int priorityIn = 0) {
        priority = priorityIn;
        // A static counter gives each layer a distinct id in creation order, starting at 0.
        layerId = _ID++;

        //add input method to manager
        InputManager.instance.action += _HandleInput;
        InputManager.instance.rawInput += _HandleRawInput;
    }

    /* CLEANUP */
    public void Cleanup() {
        //remove listener from input
        if(MonoBehaviourSingleton<InputManager>.exists) {
            InputManager.instance.action -= _HandleInput;
            InputManager.instance.rawInput -= _HandleRawInput;
        }
    }

    /* EVENT HANDLER: INPUT */
    private void _HandleInput(string id, float value) {
        if(active && action != null) {
            action(id, value);
        }
    }

    /* EVENT HANDLER: RAW INPUT */
    private void _HandleRawInput(string inputMethodId, string inputId, string controllerId, float value) {
        if(active && rawInput != null) {
            rawInput(inputMethodId, inputId, controllerId, value);
        }
    }
}
