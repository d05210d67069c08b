namespace NorviVel.UniMonad
{
    /// <summary>
    /// The value of a step that gives nothing back; there is only one, Default.
    /// </summary>
    public struct Unit
    {
        public static readonly Unit Default = new Unit ();
    }
}
