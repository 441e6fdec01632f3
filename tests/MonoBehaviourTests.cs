using UnityEngine;
using Xunit;

using System;
using System.Collections.Generic;
using System.IO;

public class MonoBehaviourTests {
	public class BuiltSingleton : MonoBehaviourSingleton<BuiltSingleton> {
		/// <summary>
		/// Counts Cleanup calls, so the test can see that RemoveInstance makes exactly one.
		/// </summary>
		public int cleanups = 0;

		public override void Cleanup() {
			cleanups++;
		}
	}

	public class PlacedSingleton : MonoBehaviourSingleton<PlacedSingleton> {}

	public class PlainSingleton : Singleton<PlainSingleton> {}

	[Fact]
	public void FPSTrackerAveragesFrameRatesOverHalfSecondWindows() {
		FPSTracker tracker = FPSTracker.instance;
		List<float> updates = new List<float>();
		tracker.fpsUpdated += updates.Add;
		StringWriter screen = new StringWriter();
		TextWriter output = Console.Out;
		try {
			Engine.RunFrame(0.25f);
			Engine.RunFrame(0.125f);
			Assert.Empty(updates);
			Engine.RunFrame(0.125f);
			// Frames of 0.25, 0.125 and 0.125 s run at 4, 8 and 8 fps. The half-second window
			// closes on the third frame: (4+8+8)/3 = 20/3, and rawFps is that last frame's 8.
			Assert.Equal(new[] { 20f / 3f }, updates);
			Assert.Equal(8f, tracker.rawFps);
			Assert.Equal(3u, tracker.totalFrames);
			Assert.Equal(20f, tracker.totalAccumulatedFPS);

			//a pause still counts real time
			Time.timeScale = 0f;
			tracker.showFpsCounter = true;
			Console.SetOut(screen);
			// deltaTime is 0 here, but the unscaled 0.5 s frame closes a window alone at 1/0.5 = 2
			// fps, printed through GUI.TextField.
			Engine.RunFrame(0.5f);
			Assert.Equal("Current FPS: 2.00", screen.ToString().TrimEnd());

			tracker.Reset();
			Assert.Equal(0u, tracker.totalFrames);
			Assert.Equal(0f, tracker.totalAccumulatedFPS);
		} finally {
			Time.timeScale = 1f;
			Console.SetOut(output);
			tracker.showFpsCounter = false;
			tracker.fpsUpdated -= updates.Add;
		}
	}

	[Fact]
	public void SingletonBuiltByItselfIsNeverRebuiltOnceRemoved() {
		Assert.False(BuiltSingleton.exists);
		BuiltSingleton built = BuiltSingleton.instance;
		Assert.Same(built, BuiltSingleton.instance);
		// A nested type's ToString includes its outer class: "MonoBehaviourTests+BuiltSingleton".
		Assert.Equal(typeof(BuiltSingleton).ToString(), built.gameObject.name);

		built.RemoveInstance();
		Assert.Equal(1, built.cleanups);
		Assert.False(BuiltSingleton.exists);
		Assert.Null(BuiltSingleton.instance);

		PlainSingleton plain = PlainSingleton.instance;
		Assert.True(PlainSingleton.exists);
		Assert.Same(plain, PlainSingleton.instance);
	}

	[Fact]
	public void SingletonFindsALiveInstanceBeforeBuildingOne() {
		PlacedSingleton placed = new GameObject().AddComponent<PlacedSingleton>();
		Assert.Same(placed, PlacedSingleton.instance);

		placed.RemoveInstance();
		// Unlike BuiltSingleton, removing a placed instance still lets a new one be built.
		PlacedSingleton built = PlacedSingleton.instance;
		Assert.NotNull(built);
		Assert.NotSame(placed, built);
	}
}
