using System;
using System.Collections.Generic;
using UnityEngine;

namespace NorviVel
{
    /// <summary>
    /// Collects disposables and disposes them all together, in the order they were added.
    /// </summary>
    public class ListDisposable : IDisposable
    {
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        public void Add(IDisposable disposable)
        {
            _disposables.Add(disposable);
        }

        public void Dispose()
        {
            foreach (var disposable in _disposables)
            {
                disposable.Dispose();
            }
            _disposables.Clear();
        }
    }

    /// <summary>
    /// Stops a coroutine on the behaviour that started it.
    /// </summary>
    public class CoroutineDisposable : IDisposable
    {
        private readonly Coroutine _coroutine;
        private readonly MonoBehaviour _owner;

        public CoroutineDisposable(Coroutine coroutine, MonoBehaviour owner)
        {
            _coroutine = coroutine;
            _owner = owner;
        }

        public void Dispose()
        {
            if (_owner != null)
            {
                _owner.StopCoroutine(_coroutine);
            }
        }
    }

    /// <summary>
    /// Destroys a game object.
    /// </summary>
    public class GameObjectDisposable : IDisposable
    {
        private readonly GameObject _gameObject;

        public GameObjectDisposable(GameObject gameObject)
        {
            _gameObject = gameObject;
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(_gameObject);
        }
    }
}
