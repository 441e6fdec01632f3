using UnityEngine;
using Xunit;

using System.Collections;
using System.Collections.Generic;

public class CommandQueueTests {
	/// <summary>
	/// xUnit builds a fresh instance for each test, so these records start empty every time.
	/// </summary>
	private List<string> _log = new List<string>();
	private List<object> _results = new List<object>();
	private List<object> _errors = new List<object>();

	/// <summary>
	/// Logs its name and reports the given status at once.
	/// </summary>
	private class LogCommand : AbstractCommand {
		private List<string> _log;
		private string _name;
		private string _status;

		public LogCommand(List<string> logIn, string nameIn, string statusIn = SUCCESS) {
			_log = logIn;
			_name = nameIn;
			_status = statusIn;
		}

		public override void Execute() {
			_log.Add(_name);
			// The name travels as the command's data, which is why a failing command shows up by
			// name in the theory's error column.
			_CommandDone(_status, _name);
		}
	}

	/// <summary>
	/// Waits two frames through a coroutine, then succeeds.
	/// </summary>
	private class WaitCommand : AbstractCommand {
		private List<string> _log;

		public WaitCommand(List<string> logIn) {
			_log = logIn;
		}

		public override void Execute() {
			StartCoroutine(_Wait());
		}

		private IEnumerator _Wait() {
			_log.Add("waiting");
			yield return null;
			yield return null;
			_log.Add("waited");
			_CommandDone(SUCCESS);
		}
	}

	private CommandQueue _NewQueue(bool continuous, bool failOnError = true) {
		return new CommandQueue(continuous, result => _results.Add(result), error => _errors.Add(error), failOnError);
	}

	[Fact]
	public void CommandsRunInOrderAndMayWaitFrames() {
		CommandQueue queue = _NewQueue(false);
		queue.AddCommand(new WaitCommand(_log));
		queue.AddCommand(new LogCommand(_log, "after"));
		queue.Start();
		// This frame only moves the coroutine past its first yield. The next one finishes it, and
		// the queue then runs "after" in that same step.
		Engine.RunFrame(0.1f);
		Assert.Equal(new[] { "waiting" }, _log);

		Engine.RunFrame(0.1f);
		Assert.Equal(new[] { "waiting", "waited", "after" }, _log);
		Assert.Equal(new object[] { "Success" }, _results);
	}

	[Fact]
	public void StopHaltsBeforeTheNextCommandAndStartRunsFromTheTop() {
		CommandQueue queue = _NewQueue(false);
		queue.AddCommand(new WaitCommand(_log));
		queue.AddCommand(new LogCommand(_log, "after"));
		queue.Start();
		// Stop leaves the coroutine already handed to the engine running, so "waited" is still
		// logged, but the queue never moves on to "after".
		queue.Stop();
		Engine.RunFrame(0.1f);
		Engine.RunFrame(0.1f);
		Assert.Equal(new[] { "waiting", "waited" }, _log);
		Assert.Empty(_results);

		queue.Start();
		Engine.RunFrame(0.1f);
		Engine.RunFrame(0.1f);
		Assert.Equal(new[] { "waiting", "waited", "waiting", "waited", "after" }, _log);
		Assert.Equal(new object[] { "Success" }, _results);
	}

	/// <summary>
	/// A failing command that is not necessary is skipped quietly. A necessary one with failOnError
	/// halts the queue and reports its name. Without failOnError it reports its name and the queue
	/// runs on to success.
	/// </summary>
	[Theory]
	[InlineData(false, true, "a fail b", "", "Success")]
	[InlineData(true, true, "a fail", "fail", "")]
	[InlineData(true, false, "a fail b", "fail", "Success")]
	public void FailingCommandsStopOrSkipByNecessityAndFailOnError(bool necessary, bool failOnError, string log, string errors, string results) {
		CommandQueue queue = _NewQueue(false, failOnError);
		queue.AddCommand(new LogCommand(_log, "a"));
		queue.AddCommand(new LogCommand(_log, "fail", AbstractCommand.FAILED), necessary);
		queue.AddCommand(new LogCommand(_log, "b"));
		queue.Start();

		Assert.Equal(log, string.Join(" ", _log));
		Assert.Equal(errors, string.Join(" ", _errors));
		Assert.Equal(results, string.Join(" ", _results));
	}

	[Fact]
	public void ContinuousQueueRunsCommandsAsTheyAreAdded() {
		CommandQueue queue = _NewQueue(true);
		queue.Start();
		queue.AddCommand(new LogCommand(_log, "a"));
		queue.AddCommand(new LogCommand(_log, "b"));
		Assert.Equal(new[] { "a", "b" }, _log);
		Assert.Equal(new object[] { "Success", "Success" }, _results);

		queue.Stop();
		queue.AddCommand(new LogCommand(_log, "c"));
		Assert.Equal(new[] { "a", "b" }, _log);

		//a restart runs what is new, not the finished last command again
		queue.Start();
		Assert.Equal(new[] { "a", "b", "c" }, _log);
	}
}
