namespace NorviVel.UniMonad
{
    /// <summary>
    /// What RunRWS gives back (nothing runs it yet, so it holds no members).
    /// </summary>
    public class RWSResult<TOutput, TState, TValue>
    {
    }

    /// <summary>
    /// What RunState gives back (nothing runs it yet, so it holds no members).
    /// </summary>
    public class StateResult<TState, TValue>
    {
    }

    /// <summary>
    /// What RunWriter gives back (nothing runs it yet, so it holds no members).
    /// </summary>
    public class WriterResult<TOutput, TValue>
    {
    }
}
