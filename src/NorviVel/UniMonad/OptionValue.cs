namespace NorviVel.UniMonad
{
    /// <summary>
    /// A value that may be missing, in the form data is decoded into: IsJust tells whether Value
    /// holds one.
    /// </summary>
    public class Option<T>
    {
        public bool IsJust;
        public T Value;
    }
}
