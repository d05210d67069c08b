/*
 * Builds lazy, composable Either computations: each extension method wraps its source in a private
 * Core object that stores its arguments and does no work until RunEither is called. On a run, the
 * call goes down the chain to the innermost source, and the IEitherResult comes back up through
 * each wrapper. A result is either left or right, in two kinds: the default kind reads the absent
 * side as its type's default, and the throwable kind throws when the absent side is read. Select
 * and SelectMany pass a left through and transform only rights, Match turns a chain into an
 * IMonad_Identity, and Execute actually runs a chain. Nothing is cached, so each run re-executes
 * the whole upstream chain, Create functions and Do actions included, unless Share sits in it.
 */
using System;

namespace NorviVel.UniMonad
{
    public static class Either
    {
        /// <summary>
        /// Rewraps each result of the source as a default-kind LeftResult or RightResult, so
        /// reading the absent side gives default instead of throwing; e.g. a throwable right of 5
        /// with TLeft int then reads Left as 0.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> AsDefaultPermission<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self)
        {
            return new AsDefaultPermissionCore<TLeft, TRight> (self);
        }

        /// <summary>
        /// Rewraps each result in the throwable kind instead, so a left result's Right getter, or a
        /// right result's Left getter, throws Exception.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> AsThrowable<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self)
        {
            return new AsThrowableCore<TLeft, TRight> (self);
        }

        /// <summary>
        /// The function is called on every run of the returned monad, not once here; wrap the
        /// result with Share to call it only once.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> Create<TLeft, TRight> (Func<IEitherResult<TLeft, TRight>> func)
        {
            return new CreateCore<TLeft, TRight> (func);
        }

        /// <summary>
        /// The action sees every result, left or right, after the source has run; the result then
        /// passes on unchanged.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> Do<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self, Action<IEitherResult<TLeft, TRight>> action)
        {
            return new DoCore<TLeft, TRight> (self, action);
        }

        public static IMonad_Either<TLeft, TRight> DoOnLeft<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self, Action<TLeft> action)
        {
            return new DoOnLeftCore<TLeft, TRight> (self, action);
        }

        public static IMonad_Either<TLeft, TRight> DoOnRight<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self, Action<TRight> action)
        {
            return new DoOnRightCore<TLeft, TRight> (self, action);
        }

        /// <summary>
        /// Runs to a right result holding default(TRight), not to a left; for int that is a right
        /// of 0, for a reference type a right of null.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> Empty<TLeft, TRight> ()
        {
            return new EmptyCore<TLeft, TRight> ();
        }

        /// <summary>
        /// Runs the chain only for its side effects, such as Do actions; IsLeft is read but nothing
        /// follows either way, so the outcome is discarded.
        /// </summary>
        public static void Execute<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self)
        {
            var result = self.RunEither ();
            if (result.IsLeft)
            {
                return;
            }
        }

        /// <summary>
        /// A left result ends the call without any callback; onRight is invoked only for a right.
        /// </summary>
        public static void Execute<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self, Action<TRight> onRight)
        {
            var result = self.RunEither ();
            if (result.IsLeft)
            {
                return;
            }
            onRight (result.Right);
        }

        /// <summary>
        /// Exactly one of the two callbacks is invoked per call, chosen by IsLeft.
        /// </summary>
        public static void Execute<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self, Action<TRight> onRight, Action<TLeft> onLeft)
        {
            var result = self.RunEither ();
            if (result.IsLeft)
            {
                onLeft (result.Left);
                return;
            }
            onRight (result.Right);
        }

        /// <summary>
        /// The source always runs first and the selector sees its result; when the selector returns
        /// false, elseSource also runs and its result replaces the first, so the source's side
        /// effects happen on both paths.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> If<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self, IMonad_Either<TLeft, TRight> elseSource, Func<IEitherResult<TLeft, TRight>, bool> selector)
        {
            return new IfCore<TLeft, TRight> (self, elseSource, selector);
        }

        /// <summary>
        /// The selector runs before either source, and only the chosen source runs.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> If<TLeft, TRight> (IMonad_Either<TLeft, TRight> thenSource, IMonad_Either<TLeft, TRight> elseSource, Func<bool> selector)
        {
            return new IfStaticCore<TLeft, TRight> (thenSource, elseSource, selector);
        }

        /// <summary>
        /// Returns an Identity computation; nothing runs until its RunIdentity is called, and each
        /// such call reruns this chain.
        /// </summary>
        public static IMonad_Identity<TResult> Match<TLeft, TRight, TResult> (this IMonad_Either<TLeft, TRight> self, Func<TLeft, TResult> leftSelector, Func<TRight, TResult> rightSelector)
        {
            return new MatchCore<TLeft, TRight, TResult> (self, leftSelector, rightSelector);
        }

        /// <summary>
        /// The selector is given result.Left without checking IsLeft: on a default-kind right it
        /// receives default(TLeft), and on a throwable right the read of Left throws.
        /// </summary>
        public static IMonad_Identity<TResult> MatchLeft<TLeft, TRight, TResult> (this IMonad_Either<TLeft, TRight> self, Func<TLeft, TResult> selector)
        {
            return new MatchLeftCore<TLeft, TRight, TResult> (self, selector);
        }

        /// <summary>
        /// Like the Func form, the action gets result.Left without a check of IsLeft, and the
        /// Identity yields Unit.Default once the action returns.
        /// </summary>
        public static IMonad_Identity<Unit> MatchLeft<TLeft, TRight, TResult> (this IMonad_Either<TLeft, TRight> self, Action<TLeft> action)
        {
            return new MatchLeftUnitCore<TLeft, TRight, TResult> (self, action);
        }

        /// <summary>
        /// Checks IsLeft first: a right result yields defaultValue and the selector is not called,
        /// e.g. a right of 3 with defaultValue -1 yields -1.
        /// </summary>
        public static IMonad_Identity<TResult> MatchLeftOrDefault<TLeft, TRight, TResult> (this IMonad_Either<TLeft, TRight> self, Func<TLeft, TResult> selector, TResult defaultValue = default (TResult))
        {
            return new MatchLeftOrDefaultCore<TLeft, TRight, TResult> (self, selector, defaultValue);
        }

        /// <summary>
        /// The selector is given result.Right without checking IsRight: on a default-kind left it
        /// receives default(TRight), and on a throwable left the read of Right throws.
        /// </summary>
        public static IMonad_Identity<TResult> MatchRight<TLeft, TRight, TResult> (this IMonad_Either<TLeft, TRight> self, Func<TRight, TResult> selector)
        {
            return new MatchRightCore<TLeft, TRight, TResult> (self, selector);
        }

        public static IMonad_Identity<Unit> MatchRight<TLeft, TRight, TResult> (this IMonad_Either<TLeft, TRight> self, Action<TRight> action)
        {
            return new MatchRightUnitCore<TLeft, TRight, TResult> (self, action);
        }

        /// <summary>
        /// Checks IsRight first: a left result yields defaultValue without calling the selector,
        /// e.g. a left with defaultValue 0 yields 0.
        /// </summary>
        public static IMonad_Identity<TResult> MatchRightOrDefault<TLeft, TRight, TResult> (this IMonad_Either<TLeft, TRight> self, Func<TRight, TResult> selector, TResult defaultValue = default (TResult))
        {
            return new MatchRightOrDefaultCore<TLeft, TRight, TResult> (self, selector, defaultValue);
        }

        /// <summary>
        /// Each run produces a new default-kind LeftResult holding this same value; its Right reads
        /// default(TRight).
        /// </summary>
        public static IMonad_Either<TLeft, TRight> ReturnLeft<TLeft, TRight> (TLeft value)
        {
            return new ReturnLeftCore<TLeft, TRight> (value);
        }

        /// <summary>
        /// Each run produces a new default-kind RightResult holding this same value; its Left reads
        /// default(TLeft).
        /// </summary>
        public static IMonad_Either<TLeft, TRight> ReturnRight<TLeft, TRight> (TRight value)
        {
            return new ReturnRightCore<TLeft, TRight> (value);
        }

        /// <summary>
        /// Like ReturnLeft, but the result throws Exception if its Right is read.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> ReturnThrowableLeft<TLeft, TRight> (TLeft value)
        {
            return new ReturnThrowableLeftCore<TLeft, TRight> (value);
        }

        /// <summary>
        /// Like ReturnRight, but the result throws Exception if its Left is read.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> ReturnThrowableRight<TLeft, TRight> (TRight value)
        {
            return new ReturnThrowableRightCore<TLeft, TRight> (value);
        }

        /// <summary>
        /// A left passes through and the selector is not called; a right of 2 with x =&gt; x * 10
        /// runs to a right of 20. The output is always of the default kind, even when the source
        /// gives throwable results.
        /// </summary>
        public static IMonad_Either<TLeft, TResultRight> Select<TLeft, TRight, TResultRight> (this IMonad_Either<TLeft, TRight> self, Func<TRight, TResultRight> selector)
        {
            return new SelectCore<TLeft, TRight, TResultRight> (self, selector);
        }

        /// <summary>
        /// The selector is called, and the monad it returns is run, only when the source ends
        /// right, so the first left stops the chain.
        /// </summary>
        public static IMonad_Either<TLeft, TResultRight> SelectMany<TLeft, TRight, TResultRight> (this IMonad_Either<TLeft, TRight> self, Func<TRight, IMonad_Either<TLeft, TResultRight>> selector)
        {
            return new SelectManyCore<TLeft, TRight, TResultRight> (self, selector);
        }

        /// <summary>
        /// Query-syntax form: a right of 2, then a selector giving a right of 3, with (a, b) =&gt;
        /// a + b, runs to a right of 5; a left from either step ends the run with that left.
        /// </summary>
        public static IMonad_Either<TLeft, TResultRight> SelectMany<TLeft, TFirstRight, TSecondResult, TResultRight> (this IMonad_Either<TLeft, TFirstRight> self, Func<TFirstRight, IMonad_Either<TLeft, TSecondResult>> selector, Func<TFirstRight, TSecondResult, TResultRight> projector)
        {
            return new SelectManyCore<TLeft, TFirstRight, TSecondResult, TResultRight> (self, selector, projector);
        }

        /// <summary>
        /// Caches the first run's result so later runs return it without rerunning the source;
        /// upstream Create functions and Do actions then fire only once.
        /// </summary>
        public static IMonad_Either<TLeft, TRight> Share<TLeft, TRight> (this IMonad_Either<TLeft, TRight> self)
        {
            return new ShareCore<TLeft, TRight> (self);
        }

        private class AsDefaultPermissionCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private IMonad_Either<TLeft, TRight> _self;

            public AsDefaultPermissionCore (IMonad_Either<TLeft, TRight> self)
            {
                _self = self;
            }

            /// <summary>
            /// Only the side that is present is copied into the new result, so the absent side now
            /// reads as default rather than throwing.
            /// </summary>
            public IEitherResult<TLeft, TRight> RunEither ()
            {
                var result = _self.RunEither ();
                if (result.IsLeft)
                {
                    return new LeftResult<TLeft, TRight> (result.Left);
                }
                return new RightResult<TLeft, TRight> (result.Right);
            }
        }

        private class AsThrowableCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private IMonad_Either<TLeft, TRight> _self;

            public AsThrowableCore (IMonad_Either<TLeft, TRight> self)
            {
                _self = self;
            }

            /// <summary>
            /// Only the present side is copied, so reading the absent side of the new result
            /// throws.
            /// </summary>
            public IEitherResult<TLeft, TRight> RunEither ()
            {
                var result = _self.RunEither ();
                if (result.IsLeft)
                {
                    return new ThrowableLeftResult<TLeft, TRight> (result.Left);
                }
                return new ThrowableRightResult<TLeft, TRight> (result.Right);
            }
        }

        /// <summary>
        /// Default-kind left: Right is set to default(TRight) so it can be read without error, and
        /// IsLeft and IsRight are fixed constants.
        /// </summary>
        private class LeftResult<TLeft, TRight> : IEitherResult<TLeft, TRight>
        {
            public LeftResult (TLeft value)
            {
                Left = value;
                Right = default (TRight);
            }

            public TLeft Left { get; private set; }

            public TRight Right { get; private set; }

            public bool IsLeft
            {
                get{ return true; }
            }

            public bool IsRight
            {
                get{ return false; }
            }
        }

        /// <summary>
        /// Default-kind right: Left is set to default(TLeft) so it can be read without error.
        /// </summary>
        private class RightResult<TLeft, TRight> : IEitherResult<TLeft, TRight>
        {
            public RightResult (TRight value)
            {
                Left = default (TLeft);
                Right = value;
            }

            public TLeft Left { get; private set; }

            public TRight Right { get; private set; }

            public bool IsLeft
            {
                get{ return false; }
            }

            public bool IsRight
            {
                get{ return true; }
            }
        }

        /// <summary>
        /// Throwable-kind left: reading Right throws a plain Exception, so callers must check
        /// IsLeft before reading a side.
        /// </summary>
        private class ThrowableLeftResult<TLeft, TRight> : IEitherResult<TLeft, TRight>
        {
            public ThrowableLeftResult (TLeft value)
            {
                Left = value;
            }

            public TLeft Left { get; private set; }

            public TRight Right
            {
                get{ throw new Exception (); }
            }

            public bool IsLeft
            {
                get{ return true; }
            }

            public bool IsRight
            {
                get{ return false; }
            }
        }

        /// <summary>
        /// Throwable-kind right: reading Left throws a plain Exception, so callers must check
        /// IsRight before reading a side.
        /// </summary>
        private class ThrowableRightResult<TLeft, TRight> : IEitherResult<TLeft, TRight>
        {
            public ThrowableRightResult (TRight value)
            {
                Right = value;
            }

            public TLeft Left
            {
                get{ throw new Exception (); }
            }

            public TRight Right { get; private set; }

            public bool IsLeft
            {
                get{ return false; }
            }

            public bool IsRight
            {
                get{ return true; }
            }
        }

        private class CreateCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private Func<IEitherResult<TLeft, TRight>> _func;

            public CreateCore (Func<IEitherResult<TLeft, TRight>> func)
            {
                _func = func;
            }

            /// <summary>
            /// The function is called anew on every run, and its result is returned as is, of
            /// whichever kind it built.
            /// </summary>
            public IEitherResult<TLeft, TRight> RunEither ()
            {
                return _func ();
            }
        }

        private class DoCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Action<IEitherResult<TLeft, TRight>> _action;

            public DoCore (IMonad_Either<TLeft, TRight> self, Action<IEitherResult<TLeft, TRight>> action)
            {
                _self = self;
                _action = action;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                // The action runs after the source and receives the same result object that is
                // then returned.
                var result = _self.RunEither ();
                _action (result);
                return result;
            }
        }

        private class DoOnLeftCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Action<TLeft> _action;

            public DoOnLeftCore (IMonad_Either<TLeft, TRight> self, Action<TLeft> action)
            {
                _self = self;
                _action = action;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                var result = _self.RunEither ();
                // The action runs only on a left; the result object is returned as is either way.
                if (result.IsLeft)
                {
                    _action (result.Left);
                }
                return result;
            }
        }

        private class DoOnRightCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Action<TRight> _action;

            public DoOnRightCore (IMonad_Either<TLeft, TRight> self, Action<TRight> action)
            {
                _self = self;
                _action = action;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                var result = _self.RunEither ();
                // The action runs only on a right; the result object is returned as is either way.
                if (result.IsRight)
                {
                    _action (result.Right);
                }
                return result;
            }
        }

        private class EmptyCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            public EmptyCore ()
            {
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                // A new right result is built on every run.
                return new RightResult<TLeft, TRight> (default (TRight));
            }
        }

        private class IfCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private IMonad_Either<TLeft, TRight> _elseSource;
            private Func<IEitherResult<TLeft, TRight>, bool> _selector;

            public IfCore (IMonad_Either<TLeft, TRight> self, IMonad_Either<TLeft, TRight> elseSource, Func<IEitherResult<TLeft, TRight>, bool> selector)
            {
                _self = self;
                _elseSource = elseSource;
                _selector = selector;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                // The source has already run before the selector decides; on false its result is
                // dropped and elseSource's result is returned in its place.
                var result = _self.RunEither ();
                if (_selector (result))
                {
                    return result;
                }
                return _elseSource.RunEither ();
            }
        }

        private class IfStaticCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private IMonad_Either<TLeft, TRight> _thenSource;
            private IMonad_Either<TLeft, TRight> _elseSource;
            private Func<bool> _selector;

            public IfStaticCore (IMonad_Either<TLeft, TRight> thenSource, IMonad_Either<TLeft, TRight> elseSource, Func<bool> selector)
            {
                _thenSource = thenSource;
                _elseSource = elseSource;
                _selector = selector;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                // The selector is evaluated on every run, so different runs can take different
                // branches.
                if (_selector ())
                {
                    return _thenSource.RunEither ();
                }
                return _elseSource.RunEither ();
            }
        }

        private class MatchCore<TLeft, TRight, TResult> : IMonad_Identity<TResult>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Func<TLeft, TResult> _leftSelector;
            private Func<TRight, TResult> _rightSelector;

            public MatchCore (IMonad_Either<TLeft, TRight> self, Func<TLeft, TResult> leftSelector, Func<TRight, TResult> rightSelector)
            {
                _self = self;
                _leftSelector = leftSelector;
                _rightSelector = rightSelector;
            }

            public TResult RunIdentity ()
            {
                var result = _self.RunEither ();
                // Exactly one selector runs, picked by IsLeft, so the absent side is never read
                // here.
                return result.IsLeft ? _leftSelector (result.Left) : _rightSelector (result.Right);
            }
        }

        private class MatchLeftCore<TLeft, TRight, TResult> : IMonad_Identity<TResult>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Func<TLeft, TResult> _selector;

            public MatchLeftCore (IMonad_Either<TLeft, TRight> self, Func<TLeft, TResult> selector)
            {
                _self = self;
                _selector = selector;
            }

            public TResult RunIdentity ()
            {
                var result = _self.RunEither ();
                // Reads Left without a check: a default-kind right gives default(TLeft) to the
                // selector, a throwable right throws here.
                return _selector (result.Left);
            }
        }

        private class MatchLeftUnitCore<TLeft, TRight, TResult> : IMonad_Identity<Unit>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Action<TLeft> _action;

            public MatchLeftUnitCore (IMonad_Either<TLeft, TRight> self, Action<TLeft> action)
            {
                _self = self;
                _action = action;
            }

            public Unit RunIdentity ()
            {
                var result = _self.RunEither ();
                // Reads Left without a check, the same as MatchLeftCore; the action's outcome is
                // reduced to Unit.Default.
                _action (result.Left);
                return Unit.Default;
            }
        }

        private class MatchLeftOrDefaultCore<TLeft, TRight, TResult> : IMonad_Identity<TResult>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Func<TLeft, TResult> _selector;
            private TResult _defaultValue;

            public MatchLeftOrDefaultCore (IMonad_Either<TLeft, TRight> self, Func<TLeft, TResult> selector, TResult defaultValue)
            {
                _self = self;
                _selector = selector;
                _defaultValue = defaultValue;
            }

            public TResult RunIdentity ()
            {
                var result = _self.RunEither ();
                // A right result never reaches the selector, so the absent Left is never read.
                return result.IsLeft ? _selector (result.Left) : _defaultValue;
            }
        }

        private class MatchRightCore<TLeft, TRight, TResult> : IMonad_Identity<TResult>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Func<TRight, TResult> _selector;

            public MatchRightCore (IMonad_Either<TLeft, TRight> self, Func<TRight, TResult> selector)
            {
                _self = self;
                _selector = selector;
            }

            public TResult RunIdentity ()
            {
                var result = _self.RunEither ();
                // Reads Right without a check: a default-kind left gives default(TRight) to the
                // selector, a throwable left throws here.
                return _selector (result.Right);
            }
        }

        private class MatchRightUnitCore<TLeft, TRight, TResult> : IMonad_Identity<Unit>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Action<TRight> _action;

            public MatchRightUnitCore (IMonad_Either<TLeft, TRight> self, Action<TRight> action)
            {
                _self = self;
                _action = action;
            }

            public Unit RunIdentity ()
            {
                var result = _self.RunEither ();
                _action (result.Right);
                return Unit.Default;
            }
        }

        private class MatchRightOrDefaultCore<TLeft, TRight, TResult> : IMonad_Identity<TResult>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Func<TRight, TResult> _selector;
            private TResult _defaultValue;

            public MatchRightOrDefaultCore (IMonad_Either<TLeft, TRight> self, Func<TRight, TResult> selector, TResult defaultValue)
            {
                _self = self;
                _selector = selector;
                _defaultValue = defaultValue;
            }

            public TResult RunIdentity ()
            {
                var result = _self.RunEither ();
                // A left result never reaches the selector, so the absent Right is never read.
                return result.IsRight ? _selector (result.Right) : _defaultValue;
            }
        }

        private class ReturnLeftCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private TLeft _value;

            public ReturnLeftCore (TLeft value)
            {
                _value = value;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                // A new LeftResult per run, so separate runs never share a result object.
                return new LeftResult<TLeft, TRight> (_value);
            }
        }

        private class ReturnRightCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private TRight _value;

            public ReturnRightCore (TRight value)
            {
                _value = value;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                return new RightResult<TLeft, TRight> (_value);
            }
        }

        private class ReturnThrowableLeftCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private TLeft _value;

            public ReturnThrowableLeftCore (TLeft value)
            {
                _value = value;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                return new ThrowableLeftResult<TLeft, TRight> (_value);
            }
        }

        private class ReturnThrowableRightCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private TRight _value;

            public ReturnThrowableRightCore (TRight value)
            {
                _value = value;
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                return new ThrowableRightResult<TLeft, TRight> (_value);
            }
        }

        private class SelectCore<TLeft, TRight, TResultRight> : IMonad_Either<TLeft, TResultRight>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Func<TRight, TResultRight> _selector;

            public SelectCore (IMonad_Either<TLeft, TRight> self, Func<TRight, TResultRight> selector)
            {
                _self = self;
                _selector = selector;
            }

            public IEitherResult<TLeft, TResultRight> RunEither ()
            {
                var result = _self.RunEither ();
                // A left is rebuilt as a LeftResult of the new right type, since the source
                // result's type arguments differ from the output's.
                if (result.IsLeft)
                {
                    return new LeftResult<TLeft, TResultRight> (result.Left);
                }
                return new RightResult<TLeft, TResultRight> (_selector (result.Right));
            }
        }

        private class SelectManyCore<TLeft, TRight, TResultRight> : IMonad_Either<TLeft, TResultRight>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Func<TRight, IMonad_Either<TLeft, TResultRight>> _selector;

            public SelectManyCore (IMonad_Either<TLeft, TRight> self, Func<TRight, IMonad_Either<TLeft, TResultRight>> selector)
            {
                _self = self;
                _selector = selector;
            }

            public IEitherResult<TLeft, TResultRight> RunEither ()
            {
                var result = _self.RunEither ();
                if (result.IsLeft)
                {
                    return new LeftResult<TLeft, TResultRight> (result.Left);
                }
                // On a right, the selector's monad is created during this run and run at once; its
                // result, left or right, is returned unchanged.
                return _selector (result.Right).RunEither ();
            }
        }

        private class SelectManyCore<TLeft, TFirstRight, TSecondResult, TResultRight> : IMonad_Either<TLeft, TResultRight>
        {
            private IMonad_Either<TLeft, TFirstRight> _self;
            private Func<TFirstRight, IMonad_Either<TLeft, TSecondResult>> _selector;
            private Func<TFirstRight, TSecondResult, TResultRight> _projector;

            public SelectManyCore (IMonad_Either<TLeft, TFirstRight> self, Func<TFirstRight, IMonad_Either<TLeft, TSecondResult>> selector, Func<TFirstRight, TSecondResult, TResultRight> projector)
            {
                _self = self;
                _selector = selector;
                _projector = projector;
            }

            public IEitherResult<TLeft, TResultRight> RunEither ()
            {
                // First step: a left here returns before the selector is ever called.
                var firstResult = _self.RunEither ();
                if (firstResult.IsLeft)
                {
                    return new LeftResult<TLeft, TResultRight> (firstResult.Left);
                }
                // Second step: runs only after a right from the first, and a left from it is
                // carried over as the final left.
                var secondResult = _selector (firstResult.Right).RunEither ();
                if (secondResult.IsLeft)
                {
                    return new LeftResult<TLeft, TResultRight> (secondResult.Left);
                }
                // Only when both steps are right does the projector see both values.
                return new RightResult<TLeft, TResultRight> (_projector (firstResult.Right, secondResult.Right));
            }
        }

        private class ShareCore<TLeft, TRight> : IMonad_Either<TLeft, TRight>
        {
            private IMonad_Either<TLeft, TRight> _self;
            private Lazy<IEitherResult<TLeft, TRight>> _lazy;

            public ShareCore (IMonad_Either<TLeft, TRight> self)
            {
                _self = self;
                // Only the factory is set up here; the source does not run at construction.
                _lazy = Lazy.Create (RunSelf);
            }

            public IEitherResult<TLeft, TRight> RunEither ()
            {
                // The first call runs the source through RunSelf; later calls return that stored
                // result object itself instead of rerunning it.
                return _lazy.Value;
            }

            private IEitherResult<TLeft, TRight> RunSelf ()
            {
                return _self.RunEither ();
            }
        }
    }
}
