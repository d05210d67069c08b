using System;
using UnityEngine;

namespace NorviVel.UniMonad
{
    /// <summary>
    /// An Either that the inspector can store: both sides are kept as fields and isRight tells
    /// which one is the value. Running it gives that side.
    /// </summary>
    [Serializable]
    public abstract class SerializableEitherPropertyBase<TLeft, TRight> : IMonad_Either<TLeft, TRight>
    {
        [SerializeField]
        private TLeft _left;

        [SerializeField]
        private TRight _right;

        [SerializeField]
        private bool _isRight;

        protected SerializableEitherPropertyBase ()
        {
        }

        protected SerializableEitherPropertyBase (TLeft left, TRight right, bool isRight)
        {
            _left = left;
            _right = right;
            _isRight = isRight;
        }

        public IEitherResult<TLeft, TRight> RunEither ()
        {
            return _isRight ? Either.ReturnRight<TLeft, TRight> (_right).RunEither () : Either.ReturnLeft<TLeft, TRight> (_left).RunEither ();
        }
    }
}
