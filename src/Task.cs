using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Coroutine steps run one after another as one coroutine: each step starts when the one before
/// it has finished. Start it with StartCoroutine.
/// </summary>
public class Task : IEnumerator
{
	private readonly Queue<Func<IEnumerator>> _steps = new Queue<Func<IEnumerator>>();
	private IEnumerator _current;

	protected Task()
	{
	}

	/// <summary>
	/// Runs routine after the steps so far.
	/// </summary>
	public Task ContinueWith(Func<IEnumerator> routine)
	{
		_steps.Enqueue(routine);
		return this;
	}

	/// <summary>
	/// Calls action with this task once the steps so far have finished.
	/// </summary>
	public Task OnComplete(Action<Task> action)
	{
		return ContinueWith(() => Call(() => action(this)));
	}

	protected static IEnumerator Call(Action action)
	{
		action();
		yield break;
	}

	public object Current
	{
		get { return _current == null ? null : _current.Current; }
	}

	public bool MoveNext()
	{
		while (true)
		{
			if (_current == null)
			{
				if (_steps.Count == 0)
				{
					return false;
				}
				_current = _steps.Dequeue()();
			}
			if (_current.MoveNext())
			{
				return true;
			}
			_current = null;
		}
	}

	public void Reset()
	{
		throw new NotSupportedException();
	}
}

/// <summary>
/// A task whose first step hands back a result through the callback it is given.
/// </summary>
public class Task<T> : Task
{
	public T Result { get; private set; }

	public Task(Func<Action<T>, IEnumerator> routine)
	{
		ContinueWith(() => routine(result => Result = result));
	}

	public Task<T> OnComplete(Action<Task<T>> action)
	{
		ContinueWith(() => Call(() => action(this)));
		return this;
	}
}
