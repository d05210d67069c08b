/*
 * Builds deferred optional computations over IMonad_Option<T>. Each result is either a JustResult
 * carrying a value or the shared NoneResult whose Value throws. The extension and static methods
 * only construct private node classes. Work happens when RunOption is called on the outermost
 * node, directly or through Execute, and each node runs its sources and then decides, from IsNone,
 * whether to apply its delegate or yield None. Most nodes stop at the first None and skip their
 * delegates. Merge and Zip run every source before checking. Share sends reads through a lazy
 * wrapper; other nodes re-run their sources on every run.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NorviVel.UniMonad
{
    public static class Option
    {
        /// <summary>
        /// The fallback selector is called only when self yields None, and it is called anew on
        /// each such run, so it may return a different computation each time.
        /// </summary>
        public static IMonad_Option<T> Catch<T>(this IMonad_Option<T> self, System.Func<IMonad_Option<T>> selector)
        {
            return new CatchCore<T>(self, selector);
        }

        /// <summary>
        /// Wraps a delegate that produces the result directly. Whatever it returns, including null,
        /// is passed on unchanged.
        /// </summary>
        public static IMonad_Option<T> Create<T>(System.Func<IOptionResult<T>> func)
        {
            return new CreateCore<T>(func);
        }

        /// <summary>
        /// The action receives the raw result, None included, so it must check IsNone before
        /// reading Value.
        /// </summary>
        public static IMonad_Option<T> Do<T>(this IMonad_Option<T> self, System.Action<IOptionResult<T>> action)
        {
            return new DoCore<T>(self, action);
        }

        public static IMonad_Option<T> DoOnNone<T>(this IMonad_Option<T> self, System.Action action)
        {
            return new DoOnNoneCore<T>(self, action);
        }

        public static IMonad_Option<T> DoOnValue<T>(this IMonad_Option<T> self, System.Action<T> action)
        {
            return new DoOnValueCore<T>(self, action);
        }

        /// <summary>
        /// Runs the chain purely for side effects. A None result is ignored rather than thrown.
        /// </summary>
        public static void Execute<T>(this IMonad_Option<T> self)
        {
            var r = self.RunOption();
            if (r.IsNone) return;
        }

        /// <summary>
        /// A None result skips onJust silently. Value is never read on None, so no exception is
        /// raised.
        /// </summary>
        public static void Execute<T>(this IMonad_Option<T> self, System.Action<T> onJust)
        {
            var r = self.RunOption();
            if (r.IsNone) return;
            onJust(r.Value);
        }

        /// <summary>
        /// Exactly one of the two callbacks runs per call.
        /// </summary>
        public static void Execute<T>(this IMonad_Option<T> self, System.Action<T> onJust, System.Action onNone)
        {
            var r = self.RunOption();
            if (r.IsNone)
            {
                onNone();
            }
            else
            {
                onJust(r.Value);
            }
        }

        public static IMonad_Option<T> If<T>(this IMonad_Option<T> self, IMonad_Option<T> elseSource, System.Func<IOptionResult<T>, bool> selector)
        {
            return new IfElseCore<T>(self, elseSource, selector);
        }

        /// <summary>
        /// Without an else source, a false condition turns the result into None even when self
        /// produced a value.
        /// </summary>
        public static IMonad_Option<T> If<T>(this IMonad_Option<T> self, System.Func<IOptionResult<T>, bool> selector)
        {
            return new IfCore<T>(self, selector);
        }

        public static IMonad_Option<T> If<T>(IMonad_Option<T> thenSource, IMonad_Option<T> elseSource, System.Func<bool> selector)
        {
            return new IfElseStaticCore<T>(thenSource, elseSource, selector);
        }

        /// <summary>
        /// The condition is checked first. When it is false, thenSource never runs and the result
        /// is None.
        /// </summary>
        public static IMonad_Option<T> If<T>(IMonad_Option<T> thenSource, System.Func<bool> selector)
        {
            return new IfStaticCore<T>(thenSource, selector);
        }

        public static IMonad_Option<T> Just<T>(T value)
        {
            return new JustCore<T>(value);
        }

        /// <summary>
        /// self is placed before the other sources, so its value comes first in the merged array.
        /// </summary>
        public static IMonad_Option<T[]> Merge<T>(this IMonad_Option<T> self, params IMonad_Option<T>[] sources)
        {
            return Merge(new List<IMonad_Option<T>> { self }.Concat(sources));
        }

        public static IMonad_Option<T[]> Merge<T>(IEnumerable<IMonad_Option<T>> sources)
        {
            return Merge(sources.ToArray());
        }

        /// <summary>
        /// Every other Merge overload ends here with a flat array of sources.
        /// </summary>
        public static IMonad_Option<T[]> Merge<T>(params IMonad_Option<T>[] sources)
        {
            return new MergeCore<T>(sources);
        }

        public static IMonad_Option<T> None<T>()
        {
            return new NoneCore<T>();
        }

        public static IMonad_Option<TResult> Select<T, TResult>(this IMonad_Option<T> self, Func<T, TResult> selector)
        {
            return new SelectCore<T, TResult>(self, selector);
        }

        public static IMonad_Option<TResult> SelectMany<T, TResult>(this IMonad_Option<T> self, Func<T, IMonad_Option<TResult>> selector)
        {
            return new SelectManyCore<T, TResult>(self, selector);
        }

        public static IMonad_Option<TResult> SelectMany<TFirst, TSecond, TResult>(this IMonad_Option<TFirst> self, Func<TFirst, IMonad_Option<TSecond>> selector, Func<TFirst, TSecond, TResult> projector)
        {
            return new SelectManyCore<TFirst, TSecond, TResult>(self, selector, projector);
        }

        public static IMonad_Option<T> Share<T>(this IMonad_Option<T> self)
        {
            return new ShareCore<T>(self);
        }
        
        public static IMonad_Option<T> TryCreate<T>(System.Func<T> selector)
        {
            return new TryCreateCore<T>(selector);
        }

        public static IMonad_Option<T> Where<T>(this IMonad_Option<T> self, Func<T, bool> selector)
        {
            return new WhereCore<T>(self, selector);
        }

        public static IMonad_Option<TResult> Zip<TFirst, TSecond, TResult>(this IMonad_Option<TFirst> self, IMonad_Option<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector)
        {
            return new ZipCore<TFirst, TSecond, TResult>(self, second, resultSelector);
        }

        private class CatchCore<T> : IMonad_Option<T>
        {
            public CatchCore(IMonad_Option<T> self, System.Func<IMonad_Option<T>> selector)
            {
                _self = self;
                _selector = selector;
            }

            IMonad_Option<T> _self;
            System.Func<IMonad_Option<T>> _selector;

            /// <summary>
            /// A Just from self is returned as is. Only a None triggers the fallback.
            /// </summary>
            public IOptionResult<T> RunOption()
            {
                var r = _self.RunOption();
                if (!r.IsNone) return r;
                var o = _selector();
                return o.RunOption();
            }
        }

        /// <summary>
        /// Result carrying a value. IsNone and IsJust are fixed opposites, and the rest of this
        /// file tests only IsNone.
        /// </summary>
        private class JustResult<T> : IOptionResult<T>
        {
            public JustResult(T value)
            {
                Value = value;
            }

            public T Value { get; private set; }

            public bool IsNone { get { return false; } }
            public bool IsJust { get { return true; } }
        }

        private class NoneResult<T> : IOptionResult<T>
        {
            public NoneResult()
            {
            }

            /// <summary>
            /// Single shared instance returned by every node that yields None, so None results from
            /// any chain are the same object for a given T.
            /// </summary>
            public static NoneResult<T> Default = new NoneResult<T>();

            /// <summary>
            /// Reading Value on None throws a plain Exception. Callers in this file always test
            /// IsNone first.
            /// </summary>
            public T Value { get { throw new Exception(); } }

            public bool IsNone { get { return true; } }
            public bool IsJust { get { return false; } }
        }

        private class CreateCore<T> : IMonad_Option<T>
        {
            public CreateCore(System.Func<IOptionResult<T>> func)
            {
                _func = func;
            }

            System.Func<IOptionResult<T>> _func;

            /// <summary>
            /// The delegate is called again on every run.
            /// </summary>
            public IOptionResult<T> RunOption()
            {
                return _func();
            }
        }

        private class DoCore<T> : IMonad_Option<T>
        {
            public DoCore(IMonad_Option<T> self, System.Action<IOptionResult<T>> action)
            {
                _self = self;
                _action = action;
            }

            IMonad_Option<T> _self;
            System.Action<IOptionResult<T>> _action;

            public IOptionResult<T> RunOption()
            {
                var r = _self.RunOption();
                _action(r);
                return r;
            }
        }

        private class DoOnNoneCore<T> : IMonad_Option<T>
        {
            public DoOnNoneCore(IMonad_Option<T> self, System.Action action)
            {
                _self = self;
                _action = action;
            }

            IMonad_Option<T> _self;
            System.Action _action;

            public IOptionResult<T> RunOption()
            {
                var r = _self.RunOption();
                // The action takes no argument because there is no value to give it on None.
                if (r.IsNone) _action();
                return r;
            }
        }

        private class DoOnValueCore<T> : IMonad_Option<T>
        {
            public DoOnValueCore(IMonad_Option<T> self, System.Action<T> action)
            {
                _self = self;
                _action = action;
            }

            IMonad_Option<T> _self;
            System.Action<T> _action;

            public IOptionResult<T> RunOption()
            {
                var r = _self.RunOption();
                // The value reaches the action only on Just. The result is then returned
                // unchanged.
                if(!r.IsNone) _action(r.Value);
                return r;
            }
        }

        private class IfElseCore<T> : IMonad_Option<T>
        {
            public IfElseCore(IMonad_Option<T> self, IMonad_Option<T> elseSource, System.Func<IOptionResult<T>, bool> selector)
            {
                _self = self;
                _elseSource = elseSource;
                _selector = selector;
            }

            IMonad_Option<T> _self;
            IMonad_Option<T> _elseSource;
            System.Func<IOptionResult<T>, bool> _selector;

            public IOptionResult<T> RunOption()
            {
                var r = _self.RunOption();
                // self has already run when the selector decides. A false decision replaces its
                // result, None or Just, with elseSource's result.
                return _selector(r) ? r : _elseSource.RunOption();
            }
        }

        private class IfCore<T> : IMonad_Option<T>
        {
            public IfCore(IMonad_Option<T> self, System.Func<IOptionResult<T>, bool> selector)
            {
                _self = self;
                _selector = selector;
            }

            IMonad_Option<T> _self;
            System.Func<IOptionResult<T>, bool> _selector;

            public IOptionResult<T> RunOption()
            {
                var r = _self.RunOption();
                // For example, selector r => r.IsJust turns a None into the shared None and lets
                // any Just through.
                return _selector(r) ? r : NoneResult<T>.Default;
            }
        }

        private class IfElseStaticCore<T> : IMonad_Option<T>
        {
            public IfElseStaticCore(IMonad_Option<T> thenSource, IMonad_Option<T> elseSource, System.Func<bool> selector)
            {
                _thenSource = thenSource;
                _elseSource = elseSource;
                _selector = selector;
            }

            IMonad_Option<T> _thenSource;
            IMonad_Option<T> _elseSource;
            System.Func<bool> _selector;

            public IOptionResult<T> RunOption()
            {
                // Only the chosen source runs. The unchosen one causes no side effects on this
                // run.
                return _selector() ? _thenSource.RunOption() : _elseSource.RunOption();
            }
        }

        private class IfStaticCore<T> : IMonad_Option<T>
        {
            public IfStaticCore(IMonad_Option<T> thenSource, System.Func<bool> selector)
            {
                _thenSource = thenSource;
                _selector = selector;
            }

            IMonad_Option<T> _thenSource;
            System.Func<bool> _selector;

            public IOptionResult<T> RunOption()
            {
                return _selector() ? _thenSource.RunOption() : NoneResult<T>.Default;
            }
        }

        private class JustCore<T> : IMonad_Option<T>
        {
            public JustCore(T value)
            {
                _value = value;
            }

            T _value;

            public IOptionResult<T> RunOption()
            {
                // A new JustResult is created on each run, wrapping the same stored value.
                return new JustResult<T>(_value);
            }
        }

        private class MergeCore<T> : IMonad_Option<T[]>
        {
            public MergeCore(IMonad_Option<T>[] sources)
            {
                _sources = sources;
            }

            IMonad_Option<T>[] _sources;

            public IOptionResult<T[]> RunOption()
            {
                // ToList forces every source to run before any check, so all side effects happen
                // even when an early source is None.
                var results = _sources.Select(source => source.RunOption()).ToList();
                // For example, sources Just 1 and Just 2 give Just [1, 2], while Just 1 and None
                // give None. An empty source list passes All and gives Just of an empty array.
                if (results.All(result => !result.IsNone))
                {
                    return new JustResult<T[]>(results.Select(result => result.Value).ToArray());
                }
                return NoneResult<T[]>.Default;
            }
        }

        private class NoneCore<T> : IMonad_Option<T>
        {
            public NoneCore()
            {
            }

            public IOptionResult<T> RunOption()
            {
                return NoneResult<T>.Default;
            }
        }

        private class SelectCore<T, TResult> : IMonad_Option<TResult>
        {
            public SelectCore(IMonad_Option<T> self, Func<T, TResult> selector)
            {
                _self = self;
                _selector = selector;
            }

            IMonad_Option<T> _self;
            Func<T, TResult> _selector;

            public IOptionResult<TResult> RunOption()
            {
                var r = _self.RunOption();
                // The selector runs only on Just, so it never sees a missing value.
                if (!r.IsNone) return new JustResult<TResult>(_selector(r.Value));
                return NoneResult<TResult>.Default;
            }
        }

        private class SelectManyCore<T, TResult> : IMonad_Option<TResult>
        {
            public SelectManyCore(IMonad_Option<T> self, Func<T, IMonad_Option<TResult>> selector)
            {
                _self = self;
                _selector = selector;
            }

            IMonad_Option<T> _self;
            Func<T, IMonad_Option<TResult>> _selector;

            public IOptionResult<TResult> RunOption()
            {
                var r = _self.RunOption();
                // The inner computation is built and run only when the outer one has a value. Its
                // result, None or Just, is returned as is.
                if (!r.IsNone) return _selector(r.Value).RunOption();
                return NoneResult<TResult>.Default;
            }
        }

        private class SelectManyCore<TFirst, TSecond, TResult> : IMonad_Option<TResult>
        {
            public SelectManyCore(IMonad_Option<TFirst> self, Func<TFirst, IMonad_Option<TSecond>> selector, Func<TFirst, TSecond, TResult> projector)
            {
                _self = self;
                _selector = selector;
                _projector = projector;
            }

            IMonad_Option<TFirst> _self;
            Func<TFirst, IMonad_Option<TSecond>> _selector;
            Func<TFirst, TSecond, TResult> _projector;

            public IOptionResult<TResult> RunOption()
            {
                // Evaluation stops at the first None. The selector is skipped when r1 is None, and
                // the projector is skipped when either step is None.
                var r1 = _self.RunOption();
                if (!r1.IsNone)
                {
                    var r2 = _selector(r1.Value).RunOption();
                    if (!r2.IsNone)
                    {
                        // For example, Just(2) with selector x => Just(x * 10) and projector (a,
                        // b) => a + b gives Just 22.
                        return new JustResult<TResult>(_projector(r1.Value, r2.Value));
                    }
                }
                return NoneResult<TResult>.Default;
            }
        }

        private class ShareCore<T> : IMonad_Option<T>
        {
            IMonad_Option<T> _self;
            Lazy<IOptionResult<T>> _lazy;

            public ShareCore(IMonad_Option<T> self)
            {
                _self = self;
                // The lazy is created once per ShareCore over RunSelf, the only path to _self.
                // Repeated RunOption calls on this node read that same lazy.
                _lazy = Lazy.Create(RunSelf);
            }

            public IOptionResult<T> RunOption()
            {
                return _lazy.Value;
            }

            IOptionResult<T> RunSelf()
            {
                return _self.RunOption();
            }
        }

        private class TryCreateCore<T> : IMonad_Option<T>
        {
            public TryCreateCore(System.Func<T> selector)
            {
                _selector = selector;
            }

            System.Func<T> _selector;

            public IOptionResult<T> RunOption()
            {
                // Any exception thrown by the selector, of whatever type, becomes None, so the
                // error itself is lost to the caller.
                try
                {
                    return new JustResult<T>(_selector());
                }
                catch
                {
                    return NoneResult<T>.Default;
                }
            }
        }

        private class WhereCore<T> : IMonad_Option<T>
        {
            public WhereCore(IMonad_Option<T> self, Func<T, bool> selector)
            {
                _self = self;
                _selector = selector;
            }

            IMonad_Option<T> _self;
            Func<T, bool> _selector;

            public IOptionResult<T> RunOption()
            {
                var r = _self.RunOption();
                // The predicate runs only on Just. For example, Just(3) with x => x > 5 gives
                // None, and Just(7) gives a new Just carrying 7.
                if (!r.IsNone && _selector(r.Value)) return new JustResult<T>(r.Value);
                return NoneResult<T>.Default;
            }
        }

        private class ZipCore<TFirst, TSecond, TResult> : IMonad_Option<TResult>
        {
            public ZipCore(IMonad_Option<TFirst> self, IMonad_Option<TSecond> second, Func<TFirst, TSecond, TResult> resultSelector)
            {
                _self = self;
                _second = second;
                _resultSelector = resultSelector;
            }

            IMonad_Option<TFirst> _self;
            IMonad_Option<TSecond> _second;
            Func<TFirst, TSecond, TResult> _resultSelector;

            public IOptionResult<TResult> RunOption()
            {
                // Both sources always run, even when the first is None, unlike SelectMany, which
                // skips the second step.
                var r1 = _self.RunOption();
                var r2 = _second.RunOption();
                // The result selector runs only when both results are Just. Otherwise the shared
                // None is returned.
                if (!r1.IsNone && !r2.IsNone)
                {
                    return new JustResult<TResult>(_resultSelector(r1.Value, r2.Value));
                }
                return NoneResult<TResult>.Default;
            }
        }

    }
}
