using System.Collections.Generic;

using UnityEngine;

using System;

/// <summary>
/// Runs commands one after another; each command's result or error callback moves the index
/// forward.
/// </summary>
public class CommandQueue {
	//main vars
	protected List<CommandObject> _queue;
	protected int _currentCommandIndex;
	protected bool _started;
	/// <summary>
	/// True from the moment a command starts until its callback arrives; AddCommand checks it so it
	/// never starts a second command alongside one that is still running.
	/// </summary>
	protected bool _executing;

	//config vars
	public bool continuous = false;
	/// <summary>
	/// When true, a failing necessary command stops the queue; when false, the queue skips to the
	/// next command.
	/// </summary>
	protected bool _failOnError = true;

	//callback events
	public event Action<object> resultCallback;
	public event Action<object> errorCallback;

	/* CONSTRUCTOR */
	public CommandQueue(bool continuousIn = false, Action<object> resultCallbackIn = null, Action<object> errorCallbackIn = null, bool failOnError = true) {
		_queue = new List<CommandObject>();

		_failOnError = failOnError;

		//set continuous bool
		continuous = continuousIn;

		//register callbacks
		resultCallback += resultCallbackIn;
		errorCallback += errorCallbackIn;

		//set defaults
		Reset();
	}

	/* ADD COMMAND */
	public void AddCommand(ICommand command, bool necessary = true) {
		//add to queue
		_queue.Add(new CommandObject(command, necessary));

		//check if continuous and started
		if(continuous && _started && !_executing) {
			//if not the last command, move the index forward
			if(_currentCommandIndex < _queue.Count-1) {
				// After a failed last command the index still points at it, so a newly added
				// command needs the index moved onto it first.
				_currentCommandIndex++;
			}

			//run next command
			_NextCommand();
		}
	}

	/* START */
	public void Start() {
		//set started
		_started = true;

		//check is continuous
		if(!continuous) {
			//set to 0
			Reset();
			
			//run first command
			_NextCommand();
		} else {
			//check if not executing and has command in queue
			if(!_executing && _currentCommandIndex < _queue.Count) {
				// In continuous mode Start resumes from the current index instead of rewinding to
				// zero.
				_NextCommand();
			}
		}
	}

	/* STOP */
	public void Stop() {
		_started = false;
	}

	/* RESET */
	public void Reset() {
		//set index to 0
		_currentCommandIndex = 0;
	}


	/* NEXT COMMAND */
	protected void _NextCommand() {
		//check
		if(!_started || _currentCommandIndex >= _queue.Count) {
			// Returns quietly when the queue is stopped or the index is past the end, so an empty
			// queue does nothing and raises no callback.
			return;
		}

		//set executing
		_executing = true;

		//get next command
		CommandObject commandData = _queue[_currentCommandIndex];
		ICommand nextCommand = commandData.command;

		//add event listeners
		nextCommand.resultCallback += _HandleCommandSuccess;

		//check if necessary
		if(commandData.necessary) {
			nextCommand.errorCallback += _HandleCommandFailed;
		} else {
			// A command that is not necessary has its failure handled like success, so the queue
			// carries on.
			nextCommand.errorCallback += _HandleCommandSuccess;
		}

		//execute the command
		nextCommand.Execute();
	}

	/* REMOVE EVENT LISTENERS */
	protected void _RemoveEventListeners(ICommand command) {
		//remove event listeners
		command.resultCallback -= _HandleCommandSuccess;
		command.errorCallback -= _HandleCommandFailed;
		// Both error handlers are removed because it is not tracked which of the two was attached.
		command.errorCallback -= _HandleCommandSuccess;
	}

	/* EVENT HANDLER: COMMAND SUCCESSES */
	protected void _HandleCommandSuccess(object result) {
		//set executing
		_executing = false;

		//get current command
		ICommand currentCommand = _queue[_currentCommandIndex].command;

		//Destory command
		currentCommand.Cleanup();

		//remove event listeners
		_RemoveEventListeners(currentCommand);

		//check if it's the last command, call event
		if(_currentCommandIndex == _queue.Count-1) {
			//move past it, so a restart or a new command does not run it again
			_currentCommandIndex++;

			//call callback event
			if(resultCallback != null) {
				// The queue result is raised only after the last command succeeds. A Stop made
				// while a command runs does not block its callback from advancing the index, but
				// _NextCommand then declines to start the next one.
				resultCallback(AbstractCommand.SUCCESS);
			}
		}
		//continue to next one
		else {
			//run next command
			_currentCommandIndex++;
			_NextCommand();
		}
	}

	/* EVENT HANDLER: COMMAND FAILED */
	protected void _HandleCommandFailed(object result) {
		//set executing
		_executing = false;

		//get current command
		ICommand currentCommand = _queue[_currentCommandIndex].command;

		//Destory command
		currentCommand.Cleanup();

		//remove event listeners
		_RemoveEventListeners(currentCommand);

		//call error callback event
		if(errorCallback != null) {
			// The queue's error callback fires on every necessary failure, even when failOnError
			// is off and the queue goes on.
			errorCallback(result);
		}

		//check if fail on error
		if(_failOnError) {
			//stop
			Stop();
		} else {
			//check if is NOT last command, move index
			if(_currentCommandIndex < _queue.Count-1) {
				// If the failed command was the last one and failOnError is off, no queue callback
				// follows the error callback.
				_currentCommandIndex++;
				_NextCommand();
			}
		}
	}

	/* STRUCT: COMMAND OBJECT */
	protected struct CommandObject {
		/// <summary>
		/// Pairs a command with its necessary flag, which decides whether its failure counts as
		/// failure.
		/// </summary>
		public ICommand command;
		public bool necessary;

		public CommandObject(ICommand commandIn, bool necessaryIn) {
			command = commandIn;
			necessary = necessaryIn;
		}
	}
}
