using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plays Unity's part and a player's: sets the scripts going, then runs about a second of frames at
/// 60 fps while pushing the stick.
/// </summary>
public static class Program {
	public static void Main() {
		//stick input: axes -> divider filter -> input manager -> top input layer
		AxesInputMethod axes = new GameObject().AddComponent<AxesInputMethod>();
		axes.RegisterAxis("Horizontal");
		axes.RegisterAxis("Vertical");

		AnalogStickDividerFilter stick = new GameObject().AddComponent<AnalogStickDividerFilter>();
		stick.inputIdPairs = new InputIdPair[] { new InputIdPair("Horizontal", "Vertical") };
		stick.baseInputMethod = axes;

		InputManager.instance.AddInputMethod(stick, new List<InputMapping> { new InputMapping("Horizontal", "MOVE_X"), new InputMapping("Vertical", "MOVE_Y") });
		InputManager.instance.AddInputMappingFilter(new JapanesePS4InputMappingFilter());
		InputActionManager.instance.inputLayer.action += (actionId, value) => Console.WriteLine("Action " + actionId + " " + value);

		//command queue
		CommandQueue queue = new CommandQueue(false, result => Console.WriteLine("Queue: " + result));
		queue.AddCommand(new WaitFramesCommand(10));
		queue.AddCommand(new SayCommand("Command: waited, now saying hello"));
		queue.Start();

		//frames, counted from the first
		FPSTracker tracker = FPSTracker.instance;
		for(int frame = 1; frame <= 60; frame++) {
			if(frame == 20) {
				//mostly right, a little up: only the dominant axis comes through
				Input.SetAxis("Horizontal", 0.9f);
				Input.SetAxis("Vertical", 0.3f);
			}
			if(frame == 60) {
				tracker.showFpsCounter = true;
			}

			Engine.RunFrame(1f / 60f);
		}
	}
}

/// <summary>
/// Waits some frames through a coroutine, then succeeds.
/// </summary>
public class WaitFramesCommand : AbstractCommand {
	private int _frames;

	public WaitFramesCommand(int framesIn) {
		_frames = framesIn;
	}

	public override void Execute() {
		StartCoroutine(_Wait());
	}

	private IEnumerator _Wait() {
		for(int i = 0; i < _frames; i++) {
			yield return null;
		}

		_CommandDone(SUCCESS);
	}
}

/// <summary>
/// Prints a line and succeeds at once.
/// </summary>
public class SayCommand : AbstractCommand {
	private string _text;

	public SayCommand(string textIn) {
		_text = textIn;
	}

	public override void Execute() {
		Console.WriteLine(_text);
		_CommandDone(SUCCESS);
	}
}
