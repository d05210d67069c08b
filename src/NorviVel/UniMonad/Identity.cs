/*
 * Builds deferred computations over IMonad_Identity<T>. Each extension method wraps its source and
 * delegates in a small private node class, and nothing runs until RunIdentity is called on the
 * outermost node, directly or through Execute. A run goes from the innermost source outward: each
 * node calls its source's RunIdentity and then applies its own delegate to that value. An unshared
 * chain invokes every source and delegate again on each run. Share is the exception, because it
 * sends reads through a lazy wrapper.
 */
using System;

namespace NorviVel.UniMonad
{
    public static class Identity
    {
        public static IMonad_Identity<T> Do<T>(this IMonad_Identity<T> self, System.Action<T> action)
        {
            return new DoCore<T>(self, action);
        }

        /// <summary>
        /// Runs the whole chain only for the side effects of nodes such as Do, and discards the
        /// final value.
        /// </summary>
        public static void Execute<T>(this IMonad_Identity<T> self)
        {
            self.RunIdentity();
        }

        /// <summary>
        /// onValue runs once, after the whole chain has produced its value.
        /// </summary>
        public static void Execute<T>(this IMonad_Identity<T> self, System.Action<T> onValue)
        {
            var v = self.RunIdentity();
            onValue(v);
        }

        /// <summary>
        /// Extension form: the condition is checked against the value that self produces, so self
        /// runs first in every case.
        /// </summary>
        public static IMonad_Identity<T> If<T>(this IMonad_Identity<T> self, IMonad_Identity<T> elseSource, System.Func<T, bool> selector)
        {
            return new IfCore<T>(self, elseSource, selector);
        }

        /// <summary>
        /// Static form: the condition takes no input and is checked before any source runs, so
        /// exactly one of the two sources is evaluated per run.
        /// </summary>
        public static IMonad_Identity<T> If<T>(IMonad_Identity<T> thenSource, IMonad_Identity<T> elseSource, System.Func<bool> selector)
        {
            return new IfStaticCore<T>(thenSource, elseSource, selector);
        }

        public static IMonad_Identity<T> Return<T>(T value)
        {
            return new ReturnCore<T>(value);
        }

        public static IMonad_Identity<TResult> Select<T, TResult>(this IMonad_Identity<T> self, Func<T, TResult> selector)
        {
            return new SelectCore<T, TResult>(self, selector);
        }

        public static IMonad_Identity<TResult> SelectMany<T, TResult>(this IMonad_Identity<T> self, Func<T, IMonad_Identity<TResult>> selector)
        {
            return new SelectManyCore<T, TResult>(self, selector);
        }

        public static IMonad_Identity<TResult> SelectMany<TFirst, TSecond, TResult>(this IMonad_Identity<TFirst> self, Func<TFirst, IMonad_Identity<TSecond>> selector, Func<TFirst, TSecond, TResult> projector)
        {
            return new SelectManyCore<TFirst, TSecond, TResult>(self, selector, projector);
        }

        /// <summary>
        /// Returns a node that holds its own lazy. The same Share node must be reused for runs to
        /// go through that single lazy.
        /// </summary>
        public static IMonad_Identity<T> Share<T>(this IMonad_Identity<T> self)
        {
            return new ShareCore<T>(self);
        }

        /// <summary>
        /// Passes the source value through unchanged after the action has seen it. The action fires
        /// again on every run of the chain.
        /// </summary>
        private class DoCore<T> : IMonad_Identity<T>
        {
            public DoCore(IMonad_Identity<T> self, System.Action<T> action)
            {
                _self = self;
                _action = action;
            }

            IMonad_Identity<T> _self;
            System.Action<T> _action;

            public T RunIdentity()
            {
                var v = _self.RunIdentity();
                _action(v);
                return v;
            }
        }

        private class IfCore<T> : IMonad_Identity<T>
        {
            public IfCore(IMonad_Identity<T> self, IMonad_Identity<T> elseSource, System.Func<T, bool> selector)
            {
                _self = self;
                _elseSource = elseSource;
                _selector = selector;
            }

            IMonad_Identity<T> _self;
            IMonad_Identity<T> _elseSource;
            System.Func<T, bool> _selector;

            public T RunIdentity()
            {
                // For example, with selector v => v > 0, a value of 5 is returned as is. A value
                // of -1 is discarded and elseSource is run for the result, after self's side
                // effects have already happened.
                var v = _self.RunIdentity();
                return _selector(v) ? v : _elseSource.RunIdentity();
            }
        }

        private class IfStaticCore<T> : IMonad_Identity<T>
        {
            public IfStaticCore(IMonad_Identity<T> thenSource, IMonad_Identity<T> elseSource, System.Func<bool> selector)
            {
                _thenSource = thenSource;
                _elseSource = elseSource;
                _selector = selector;
            }

            IMonad_Identity<T> _thenSource;
            IMonad_Identity<T> _elseSource;
            System.Func<bool> _selector;

            public T RunIdentity()
            {
                return _selector() ? _thenSource.RunIdentity() : _elseSource.RunIdentity();
            }
        }

        /// <summary>
        /// Returns the value stored at construction on every run, with no delegate involved.
        /// </summary>
        private class ReturnCore<T> : IMonad_Identity<T>
        {
            public ReturnCore(T value)
            {
                _value = value;
            }

            T _value;

            public T RunIdentity()
            {
                return _value;
            }
        }

        private class SelectCore<T, TResult> : IMonad_Identity<TResult>
        {
            public SelectCore(IMonad_Identity<T> self, Func<T, TResult> selector)
            {
                _self = self;
                _selector = selector;
            }

            IMonad_Identity<T> _self;
            Func<T, TResult> _selector;

            public TResult RunIdentity()
            {
                // The selector runs on each run, so a selector with side effects repeats them.
                return _selector(_self.RunIdentity());
            }
        }

        private class SelectManyCore<T, TResult> : IMonad_Identity<TResult>
        {
            public SelectManyCore(IMonad_Identity<T> self, Func<T, IMonad_Identity<TResult>> selector)
            {
                _self = self;
                _selector = selector;
            }

            IMonad_Identity<T> _self;
            Func<T, IMonad_Identity<TResult>> _selector;

            public TResult RunIdentity()
            {
                // The selector builds a fresh inner computation from the outer value, and that
                // inner computation is run at once, flattening two levels into one value.
                return _selector(_self.RunIdentity()).RunIdentity();
            }
        }

        private class SelectManyCore<TFirst, TSecond, TResult> : IMonad_Identity<TResult>
        {
            public SelectManyCore(IMonad_Identity<TFirst> self, Func<TFirst, IMonad_Identity<TSecond>> selector, Func<TFirst, TSecond, TResult> projector)
            {
                _self = self;
                _selector = selector;
                _projector = projector;
            }

            IMonad_Identity<TFirst> _self;
            Func<TFirst, IMonad_Identity<TSecond>> _selector;
            Func<TFirst, TSecond, TResult> _projector;

            public TResult RunIdentity()
            {
                // The first value is kept so that the projector sees both values. For example,
                // Return(2).SelectMany(x => Return(x * 10), (a, b) => a + b) gives 2 + 20 = 22.
                var first = _self.RunIdentity();
                var second = _selector(first).RunIdentity();
                return _projector(first, second);
            }
        }

        private class ShareCore<T> : IMonad_Identity<T>
        {
            IMonad_Identity<T> _self;
            /// <summary>
            /// Built once in the constructor over RunSelf, which is the only code that runs _self.
            /// </summary>
            Lazy<T> _lazy;

            public ShareCore(IMonad_Identity<T> self)
            {
                _self = self;
                _lazy = Lazy.Create(RunSelf);
            }

            public T RunIdentity()
            {
                return _lazy.Value;
            }

            T RunSelf()
            {
                return _self.RunIdentity();
            }
        }
    }
}
