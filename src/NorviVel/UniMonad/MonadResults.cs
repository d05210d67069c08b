namespace NorviVel.UniMonad
{
    /// <summary>
    /// What RunRWS gives back: the output written, the state reached and the value.
    /// </summary>
    public class RWSResult<TOutput, TState, TValue>
    {
        public RWSResult (TOutput output, TState state, TValue value)
        {
            Output = output;
            State = state;
            Value = value;
        }

        public TOutput Output { get; private set; }

        public TState State { get; private set; }

        public TValue Value { get; private set; }
    }

    /// <summary>
    /// What RunState gives back: the state reached and the value.
    /// </summary>
    public class StateResult<TState, TValue>
    {
        public StateResult (TState state, TValue value)
        {
            State = state;
            Value = value;
        }

        public TState State { get; private set; }

        public TValue Value { get; private set; }
    }

    /// <summary>
    /// What RunWriter gives back: the output written and the value.
    /// </summary>
    public class WriterResult<TOutput, TValue>
    {
        public WriterResult (TOutput output, TValue value)
        {
            Output = output;
            Value = value;
        }

        public TOutput Output { get; private set; }

        public TValue Value { get; private set; }
    }
}
