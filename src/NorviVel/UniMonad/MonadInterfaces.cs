/*
 * Monad interfaces, one per kind, each with a Run method that evaluates the computation. Identity
 * and IO return the value directly, and Reader takes an environment. State threads a state value
 * through and returns it with the value, Writer returns output with the value, and RWS combines
 * environment, output and state. Option, Either and Try return result objects whose boolean flags
 * tell which case occurred, with Try carrying either a value or an Exception.
 */
using System;

namespace NorviVel.UniMonad
{
    public interface IMonad_Either<TLeft, TRight>
    {
        IEitherResult<TLeft, TRight> RunEither();
    }

    /// <summary>
    /// The outcome of an Either chain: IsLeft or IsRight tells which of Left and Right holds it.
    /// </summary>
    public interface IEitherResult<TLeft, TRight>
    {
        TLeft Left { get; }
        TRight Right { get; }
        bool IsLeft { get; }
        bool IsRight { get; }
    }

    public interface IMonad_IO<T>
    {
        T RunIO();
    }

    public interface IMonad_Identity<T>
    {
        T RunIdentity();
    }

    public interface IMonad_Option<T>
    {
        IOptionResult<T> RunOption();
    }

    public interface IMonad_RWS<TEnvironment, TOutput, TState, TValue>
    {
        /// <summary>
        /// Takes the environment and the starting state together and returns output, new state and
        /// value in one RWSResult.
        /// </summary>
        RWSResult<TOutput, TState, TValue> RunRWS(TEnvironment environment, TState state);
    }

    public interface IMonad_Reader<TEnvironment, TValue>
    {
        TValue RunReader(TEnvironment environment);
    }

    public interface IMonad_State<TState, TValue>
    {
        StateResult<TState, TValue> RunState(TState state);
    }

    public interface IMonad_Try<T>
    {
        ITryResult<T> RunTry();
    }

    public interface IMonad_Writer<TOutput, TValue>
    {
        WriterResult<TOutput, TValue> RunWriter();
    }

    /// <summary>
    /// IsNone and IsJust flag whether a value is present; read Value according to them.
    /// </summary>
    public interface IOptionResult<T>
    {
        T Value { get; }
        bool IsNone { get; }
        bool IsJust { get; }
    }

    /// <summary>
    /// IsFaulted and IsSucceeded tell whether to read Exception or Value.
    /// </summary>
    public interface ITryResult<T>
    {
        T Value { get; }
        Exception Exception { get; }
        bool IsFaulted { get; }
        bool IsSucceeded { get; }
    }
}
