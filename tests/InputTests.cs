/*
 * Drives the input pipeline with TestInputMethod standing in for a device. Values go through
 * InputManager mappings and mapping filters to action and raw-input events, through
 * AnalogStickDividerFilter, and through the InputActionManager layer stack. Each handler appends a
 * readable line to _heard. The shared managers, the engine's behaviour lists and InControl's
 * device list outlive every test, so tests use their own method ids and most undo subscriptions,
 * languages, devices and extra game objects in finally blocks. Expected lists show each action
 * twice: once with the bare id, and once with the controller id appended, which looks the same
 * when that id is null.
 */
using UnityEngine;
using Steamworks;
using Xunit;

using System;
using System.Collections.Generic;
using System.IO;

//singletons and the engine's lists are shared by the whole run
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game's own device: sends input with a controller id.
/// </summary>
public class TestInputMethod : AbstractInputMethod {
	/// <summary>
	/// Each test passes its own id, since raw input lines and the manager's error messages name a
	/// method by it.
	/// </summary>
	public static TestInputMethod Create(string id) {
		TestInputMethod method = new GameObject().AddComponent<TestInputMethod>();
		method.id = id;
		return method;
	}

	/// <summary>
	/// Stands in for the device: it feeds one value straight into the method's input path, with no
	/// frame needed.
	/// </summary>
	public void Send(string inputId, string controllerId, float value) {
		_OnInput(inputId, controllerId, value);
	}
}

/// <summary>
/// A game's own mapping filter: halves every value.
/// </summary>
public class HalvingInputMappingFilter : AbstractInputMappingFilter {
	/// <summary>
	/// Keeps the action and halves the value, so a press of 1 is expected as 0.5.
	/// </summary>
	public override void Filter(AbstractInputMethod inputMethod, string controllerIdIn, string actionIdIn, float valueIn, out string actionId, out float value) {
		actionId = actionIdIn;
		value = valueIn / 2;
	}
}

public class InputTests {
	private List<string> _heard = new List<string>();

	private void _OnAction(string actionId, float value) {
		_heard.Add(actionId + "=" + value);
	}

	private void _OnRawInput(string inputMethodId, string inputId, string controllerId, float value) {
		_heard.Add("raw " + inputMethodId + "/" + inputId + "=" + value);
	}

	[Fact]
	public void AxesArePolledEachFrameAndMappedToActions() {
		AxesInputMethod axes = new GameObject().AddComponent<AxesInputMethod>();
		axes.id = "PolledAxes";
		axes.RegisterAxis("PolledX");
		// The expectation shows PolledY negated: 0.25 set on the axis is heard as -0.25.
		axes.RegisterAxis("PolledY", true);
		// PolledAlways is never set, yet it is expected to report 0 on both frames, while PolledY,
		// unchanged on the second frame, stays quiet.
		axes.RegisterAxis("PolledAlways", false, false);
		InputManager.instance.AddInputMethod(axes, new List<InputMapping> { new InputMapping("PolledX", "MOVE_X") });
		InputManager.instance.MapInput("PolledAxes", "PolledY", "MOVE_Y");
		InputManager.instance.action += _OnAction;
		InputManager.instance.rawInput += _OnRawInput;
		try {
			Input.SetAxis("PolledX", 0.5f);
			Input.SetAxis("PolledY", 0.25f);
			Engine.RunFrame(0.1f);
			// For each axis in registration order, the expectation shows two action lines followed
			// by its raw line.
			Assert.Equal(new[] { "MOVE_X=0.5", "MOVE_X=0.5", "raw PolledAxes/PolledX=0.5", "MOVE_Y=-0.25", "MOVE_Y=-0.25", "raw PolledAxes/PolledY=-0.25", "raw PolledAxes/PolledAlways=0" }, _heard);

			//unchanged axes stay quiet, an unmapped input still comes raw
			_heard.Clear();
			InputManager.instance.UnMapInput("PolledAxes", "PolledX", "MOVE_X");
			Input.SetAxis("PolledX", 1f);
			Engine.RunFrame(0.1f);
			Assert.Equal(new[] { "raw PolledAxes/PolledX=1", "raw PolledAxes/PolledAlways=0" }, _heard);
		} finally {
			InputManager.instance.action -= _OnAction;
			InputManager.instance.rawInput -= _OnRawInput;
			// Destroy drops the behaviour from the engine's lists, so later frames no longer poll
			// these axes.
			UnityEngine.Object.Destroy(axes.gameObject);
		}
	}

	[Fact]
	public void RepeatedAndUnknownInputMethodsAreReported() {
		AxesInputMethod axes = new GameObject().AddComponent<AxesInputMethod>();
		TestInputMethod pad = TestInputMethod.Create("ReportedPad");
		StringWriter log = new StringWriter();
		TextWriter error = Console.Error;
		Console.SetError(log);
		try {
			axes.RegisterAxis("ReportedTwice");
			axes.RegisterAxis("ReportedTwice");
			InputManager.instance.AddInputMethod(pad);
			InputManager.instance.AddInputMethod(pad);
			InputManager.instance.MapInput("Nobody", "A", "B");
			// A method that exists but was never added is reported like an unknown id.
			InputManager.instance.MapInput(TestInputMethod.Create("NotAdded"), "A", "B");
			// The cast picks the overload that takes a method, which gives the null-specific
			// message.
			InputManager.instance.MapInput((AbstractInputMethod) null, "A", "B");
			InputManager.instance.UnMapInput("Nobody", "A", "B");
		} finally {
			Console.SetError(error);
			UnityEngine.Object.Destroy(axes.gameObject);
		}

		// TrimEnd drops the final newline, so the split yields no empty last entry.
		Assert.Equal(new[] { "Axis [ReportedTwice] already registered!", "InputMethod [ReportedPad] already added!", "Unknown InputMethod with ID [Nobody]!", "Unknown InputMethod with ID [NotAdded]!", "NULL InputMethod passed!", "Unknown InputMethod with ID [Nobody]!" }, log.ToString().TrimEnd().Split(Environment.NewLine));
	}

	[Fact]
	public void StickDividerLetsOnlyTheDominantAxisPastTheDeadzone() {
		TestInputMethod stick = TestInputMethod.Create("DividedStick");
		AnalogStickDividerFilter filter = new GameObject().AddComponent<AnalogStickDividerFilter>();
		filter.inputIdPairs = new InputIdPair[] { new InputIdPair("H", "V") };
		// The filter reads the pad directly and is never added to InputManager, so only the
		// handler below hears it. Its id is built from the base method's id.
		filter.baseInputMethod = stick;
		filter.input += (method, inputId, controllerId, value) => _heard.Add(inputId + controllerId + "=" + value);
		Assert.Equal("AnalogStickDividerFilter : DividedStick", filter.id);

		//inside the deadzone both axes read 0
		stick.Send("H", "0", 0.5f);
		//past it the bigger axis wins, and once won it counts double
		stick.Send("H", "0", 0.9f);
		// Each send reports both axes of its pair. Here 0.9 beats 0.8, and the later 0.5 still
		// wins because, doubled, it is 1.0 against 0.8.
		stick.Send("V", "0", 0.8f);
		stick.Send("H", "0", 0.5f);
		//another controller has its own state, so nothing is boosted
		stick.Send("H", "1", 0.5f);
		// On controller 1, 0.5 alone reads as deadzone, and then V's 0.8 beats an undoubled 0.5.
		stick.Send("V", "1", 0.8f);
		//ids in no pair pass untouched
		stick.Send("Fire", "0", 1f);

		Assert.Equal(new[] { "H0=0", "V0=0", "H0=0.9", "V0=0", "H0=0.9", "V0=0", "H0=0.5", "V0=0", "H1=0", "V1=0", "H1=0", "V1=0.8", "Fire0=1" }, _heard);
	}

	[Fact]
	public void JapanesePS4PadSwapsContinueAndBack() {
		TestInputMethod pad = TestInputMethod.Create("JapanesePad");
		InputManager.instance.AddInputMethod(pad, new List<InputMapping> { new InputMapping("Cross", "CONTINUE"), new InputMapping("Circle", "BACK"), new InputMapping("Square", "MENU") });
		InputManager.instance.AddInputMappingFilter(new JapanesePS4InputMappingFilter());
		// This name matches the only profile InputViewManager holds, whose switchContinueAndBack
		// is true.
		InControl.InputDevice ps4 = new InControl.InputDevice("PlayStation 4 Controller");
		InControl.InputDevice other = new InControl.InputDevice("Xbox One Controller");
		InControl.InputManager.Devices.Add(ps4);
		InControl.InputManager.Devices.Add(other);
		// Controller ids are positions in this shared list, as ControllerManager parses them, so
		// IndexOf gives the right id even if other devices are attached.
		string ps4Id = InControl.InputManager.Devices.IndexOf(ps4).ToString();
		string otherId = InControl.InputManager.Devices.IndexOf(other).ToString();
		InputManager.instance.action += _OnAction;
		// A second, separate manager. It has no methods until near the end, so the earlier lines
		// all come from the shared instance.
		InputManager manager = new GameObject().AddComponent<InputManager>();
		manager.action += _OnAction;
		try {
			LanguageManager.instance.currentLanguage = "jp";
			pad.Send("Cross", ps4Id, 1f);
			pad.Send("Circle", ps4Id, 1f);
			pad.Send("Square", ps4Id, 1f);
			// With "jp" set on a pad of that name, Cross arrives as BACK and Circle as CONTINUE,
			// while Square's MENU is left alone.
			Assert.Equal(new[] { "BACK=1", "BACK" + ps4Id + "=1", "CONTINUE=1", "CONTINUE" + ps4Id + "=1", "MENU=1", "MENU" + ps4Id + "=1" }, _heard);

			//other pads, ids with no device and other languages pass unchanged
			_heard.Clear();
			pad.Send("Cross", otherId, 1f);
			// No device sits at position 99, so ControllerManager finds nothing and no swap
			// happens.
			pad.Send("Cross", "99", 1f);
			pad.Send("Cross", null, 1f);
			LanguageManager.instance.currentLanguage = "en";
			pad.Send("Cross", ps4Id, 1f);
			Assert.Equal(new[] { "CONTINUE=1", "CONTINUE" + otherId + "=1", "CONTINUE=1", "CONTINUE99=1", "CONTINUE=1", "CONTINUE=1", "CONTINUE=1", "CONTINUE" + ps4Id + "=1" }, _heard);

			//a filter added before the manager starts changes each mapping's value once, and raw input stays raw
			_heard.Clear();
			manager.AddInputMappingFilter(new HalvingInputMappingFilter());
			// One input mapped to two actions fires both, each halved once. The shared manager,
			// with "en" set, still sends CONTINUE at full value.
			manager.AddInputMethod(pad, new List<InputMapping> { new InputMapping("Cross", "JUMP"), new InputMapping("Cross", "FIRE") });
			// Only this manager's raw input is subscribed, hence the single raw line.
			manager.rawInput += _OnRawInput;
			pad.Send("Cross", null, 1f);
			Assert.Equal(new[] { "CONTINUE=1", "CONTINUE=1", "JUMP=0.5", "JUMP=0.5", "FIRE=0.5", "FIRE=0.5", "raw JapanesePad/Cross=1" }, _heard);
		} finally {
			UnityEngine.Object.Destroy(manager.gameObject);
			LanguageManager.instance.currentLanguage = "en";
			InControl.InputManager.Devices.Remove(ps4);
			InControl.InputManager.Devices.Remove(other);
			InputManager.instance.action -= _OnAction;
		}
	}

	[Fact]
	public void SteamOverlayDropsAllInputWhileOpen() {
		//the shared manager inits without Steam; this one with it
		InputManager.instance.Init();
		InputManager manager = new GameObject().AddComponent<InputManager>();
		// Initialized is true only around this Init and is reset in finally, so no later Init sees
		// Steam as running.
		SteamManager.Initialized = true;
		try {
			manager.Init();
		} finally {
			SteamManager.Initialized = false;
		}
		TestInputMethod pad = TestInputMethod.Create("OverlayPad");
		TestInputMethod sharedPad = TestInputMethod.Create("SharedPad");
		manager.AddInputMethod(pad, new List<InputMapping> { new InputMapping("A", "JUMP") });
		InputManager.instance.AddInputMethod(sharedPad, new List<InputMapping> { new InputMapping("A", "SHARED") });
		manager.action += _OnAction;
		manager.rawInput += _OnRawInput;
		InputManager.instance.action += _OnAction;
		try {
			// Dispatch calls every registered handler, playing the Steam client opening its
			// overlay.
			Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = 1 });
			pad.Send("A", null, 1f);
			sharedPad.Send("A", null, 1f);
			// While the overlay is open, the Steam-inited manager drops both actions and raw
			// input. The shared one, inited without Steam, still hears its pad.
			Assert.Equal(new[] { "SHARED=1", "SHARED=1" }, _heard);

			_heard.Clear();
			Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = 0 });
			pad.Send("A", null, 1f);
			Assert.Equal(new[] { "JUMP=1", "JUMP=1", "raw OverlayPad/A=1" }, _heard);

			//after Cleanup the overlay no longer reaches the manager
			_heard.Clear();
			// After Cleanup a fresh pad is added and the overlay reopened, and its input is still
			// expected to arrive.
			manager.Cleanup();
			TestInputMethod laterPad = TestInputMethod.Create("LaterPad");
			manager.AddInputMethod(laterPad, new List<InputMapping> { new InputMapping("A", "JUMP") });
			Callback<GameOverlayActivated_t>.Dispatch(new GameOverlayActivated_t { m_bActive = 1 });
			laterPad.Send("A", null, 1f);
			Assert.Equal(new[] { "JUMP=1", "JUMP=1", "raw LaterPad/A=1" }, _heard);
		} finally {
			InputManager.instance.action -= _OnAction;
			UnityEngine.Object.Destroy(manager.gameObject);
		}
	}

	[Fact]
	public void OnlyTheTopmostInputLayerForwardsInput() {
		InputActionManager layers = InputActionManager.instance;
		// Priority 0 fetches the existing bottom layer, and two new layers share priority 5.
		InputActionLayer bottom = layers.GetExistingInputLayer(0);
		InputActionLayer first = layers.GetNewInputLayer(5);
		InputActionLayer second = layers.GetNewInputLayer(5);
		TestInputMethod pad = TestInputMethod.Create("LayeredPad");
		InputManager.instance.AddInputMethod(pad, new List<InputMapping> { new InputMapping("A", "FIRE") });
		Action<string, float> onBottom = (actionId, value) => _heard.Add("bottom " + actionId);
		bottom.action += onBottom;
		first.action += (actionId, value) => _heard.Add("first " + actionId);
		second.action += (actionId, value) => _heard.Add("second " + actionId);
		second.rawInput += (inputMethodId, inputId, controllerId, value) => _heard.Add("second raw " + inputId);
		try {
			//the newest among equal priorities is on top
			Assert.Same(second, layers.inputLayer);
			Assert.Same(second, layers.GetExistingInputLayer(5));
			// Controller "1" gives FIRE and FIRE1 on the top layer, the only one subscribed to raw
			// input.
			pad.Send("A", "1", 1f);
			layers.ClearInputLayer(second);
			pad.Send("A", null, 1f);
			layers.ClearInputLayer(first);
			pad.Send("A", null, 1f);
			// With input disabled no layer hears anything, which is why "bottom FIRE" appears four
			// times rather than six.
			layers.inputEnabled = false;
			pad.Send("A", null, 1f);
			layers.inputEnabled = true;
			pad.Send("A", null, 1f);

			Assert.Equal(new[] { "second FIRE", "second FIRE1", "second raw A", "first FIRE", "first FIRE", "bottom FIRE", "bottom FIRE", "bottom FIRE", "bottom FIRE" }, _heard);
			Assert.Same(bottom, layers.inputLayer);
		} finally {
			layers.inputEnabled = true;
			// The bottom layer outlives the test, so its handler is removed. The cleared layers
			// take theirs with them.
			bottom.action -= onBottom;
		}
	}
}
