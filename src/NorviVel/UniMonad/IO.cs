/*
 * Builds lazy, composable IO computations that produce a value of type T: each combinator stores
 * its source and delegates in a private Core object and does no work until RunIO is called, when
 * the call goes down to the innermost source and the value comes back up through each wrapper.
 * Execute is where a chain actually runs, and each run re-executes the whole chain, Create
 * functions and Do actions included, unless Share caches the first value. There is no
 * short-circuit: each step in a chain runs on every run.
 */
using System;

namespace NorviVel.UniMonad
{
    public static class IO
    {
        /// <summary>
        /// The function runs on every RunIO, not here.
        /// </summary>
        public static IMonad_IO<T> Create<T> (Func<T> func)
        {
            return new CreateCore<T> (func);
        }

        public static IMonad_IO<T> Do<T> (this IMonad_IO<T> self, Action<T> action)
        {
            return new DoCore<T> (self, action);
        }

        /// <summary>
        /// Yields default(T) on every run, e.g. 0 for int or null for a reference type.
        /// </summary>
        public static IMonad_IO<T> Empty<T> ()
        {
            return new EmptyCore<T> ();
        }

        /// <summary>
        /// Runs the chain for its side effects and discards the value.
        /// </summary>
        public static void Execute<T> (this IMonad_IO<T> self)
        {
            self.RunIO ();
        }

        public static void Execute<T> (this IMonad_IO<T> self, Action<T> onValue)
        {
            var value = self.RunIO ();
            onValue (value);
        }

        /// <summary>
        /// The source runs first; if the selector rejects its value, elseSource also runs and its
        /// value is returned, so the source's side effects happen either way.
        /// </summary>
        public static IMonad_IO<T> If<T> (this IMonad_IO<T> self, IMonad_IO<T> elseSource, Func<T, bool> selector)
        {
            return new IfCore<T> (self, elseSource, selector);
        }

        /// <summary>
        /// The selector is evaluated on every run, and only the source it picks runs.
        /// </summary>
        public static IMonad_IO<T> If<T> (IMonad_IO<T> thenSource, IMonad_IO<T> elseSource, Func<bool> selector)
        {
            return new IfStaticCore<T> (thenSource, elseSource, selector);
        }

        public static IMonad_IO<TResult> Select<T, TResult> (this IMonad_IO<T> self, Func<T, TResult> selector)
        {
            return new SelectCore<T, TResult> (self, selector);
        }

        public static IMonad_IO<TResult> SelectMany<T, TResult> (this IMonad_IO<T> self, Func<T, IMonad_IO<TResult>> selector)
        {
            return new SelectManyCore<T, TResult> (self, selector);
        }

        /// <summary>
        /// Query-syntax form, e.g. a first value of 2, a selector giving an IO of 3 and (a, b)
        /// =&gt; a * b run to 6.
        /// </summary>
        public static IMonad_IO<TResult> SelectMany<TFirst, TSecond, TResult> (this IMonad_IO<TFirst> self, Func<TFirst, IMonad_IO<TSecond>> selector, Func<TFirst, TSecond, TResult> projector)
        {
            return new SelectManyCore<TFirst, TSecond, TResult> (self, selector, projector);
        }

        /// <summary>
        /// Caches the first value so later runs return it without rerunning the source.
        /// </summary>
        public static IMonad_IO<T> Share<T> (this IMonad_IO<T> self)
        {
            return new ShareCore<T> (self);
        }

        private class CreateCore<T> : IMonad_IO<T>
        {
            private Func<T> _func;

            public CreateCore (Func<T> func)
            {
                _func = func;
            }

            public T RunIO ()
            {
                return _func ();
            }
        }

        private class DoCore<T> : IMonad_IO<T>
        {
            private IMonad_IO<T> _self;
            private Action<T> _action;

            public DoCore (IMonad_IO<T> self, Action<T> action)
            {
                _self = self;
                _action = action;
            }

            public T RunIO ()
            {
                // The action sees the value before it is returned unchanged; for a reference type
                // the caller receives the same object the action saw.
                var value = _self.RunIO ();
                _action (value);
                return value;
            }
        }

        private class EmptyCore<T> : IMonad_IO<T>
        {
            public EmptyCore ()
            {
            }

            public T RunIO ()
            {
                return default (T);
            }
        }

        private class IfCore<T> : IMonad_IO<T>
        {
            private IMonad_IO<T> _self;
            private IMonad_IO<T> _elseSource;
            private Func<T, bool> _selector;

            public IfCore (IMonad_IO<T> self, IMonad_IO<T> elseSource, Func<T, bool> selector)
            {
                _self = self;
                _elseSource = elseSource;
                _selector = selector;
            }

            public T RunIO ()
            {
                var value = _self.RunIO ();
                if (_selector (value))
                {
                    return value;
                }
                return _elseSource.RunIO ();
            }
        }

        private class IfStaticCore<T> : IMonad_IO<T>
        {
            private IMonad_IO<T> _thenSource;
            private IMonad_IO<T> _elseSource;
            private Func<bool> _selector;

            public IfStaticCore (IMonad_IO<T> thenSource, IMonad_IO<T> elseSource, Func<bool> selector)
            {
                _thenSource = thenSource;
                _elseSource = elseSource;
                _selector = selector;
            }

            public T RunIO ()
            {
                if (_selector ())
                {
                    return _thenSource.RunIO ();
                }
                return _elseSource.RunIO ();
            }
        }

        private class SelectCore<T, TResult> :IMonad_IO<TResult>
        {
            private IMonad_IO<T> _self;
            private Func<T, TResult> _selector;

            public SelectCore (IMonad_IO<T> self, Func<T, TResult> selector)
            {
                _self = self;
                _selector = selector;
            }

            public TResult RunIO ()
            {
                return _selector (_self.RunIO ());
            }
        }

        private class SelectManyCore<T, TResult> : IMonad_IO<TResult>
        {
            private IMonad_IO<T> _self;
            private Func<T, IMonad_IO<TResult>> _selector;
        
            public SelectManyCore (IMonad_IO<T> self, Func<T, IMonad_IO<TResult>> selector)
            {
                _self = self;
                _selector = selector;
            }
        
            public TResult RunIO ()
            {
                // The inner IO is created from the first value during this run and run at once.
                return _selector (_self.RunIO ()).RunIO ();
            }    
        }
        
        private class SelectManyCore<TFirst, TSecond, TResult> : IMonad_IO<TResult>
        {
            private IMonad_IO<TFirst> _self;
            private Func<TFirst, IMonad_IO<TSecond>> _selector;
            private Func<TFirst, TSecond, TResult> _projector;
        
            public SelectManyCore (IMonad_IO<TFirst> self, Func<TFirst, IMonad_IO<TSecond>> selector, Func<TFirst, TSecond, TResult> projector)
            {
                _self = self;
                _selector = selector;
                _projector = projector;
            }
        
            public TResult RunIO ()
            {
                // The first value is kept so the projector can use it alongside the second.
                var firstResult = _self.RunIO ();
                var secondResult = _selector (firstResult).RunIO ();
                return _projector (firstResult, secondResult);
            }    
        }

        private class ShareCore<T> : IMonad_IO<T>
        {
            private IMonad_IO<T> _self;
            private Lazy<T> _lazy;

            public ShareCore (IMonad_IO<T> self)
            {
                _self = self;
                // The source does not run at construction, only when the Lazy's Value is first
                // read.
                _lazy = Lazy.Create (RunSelf);
            }

            public T RunIO ()
            {
                return _lazy.Value;
            }

            private T RunSelf ()
            {
                return _self.RunIO ();
            }
        }
    }
}
