using System;

namespace NorviVel.UniMonad
{
    /// <summary>
    /// Builds a Lazy from a method group, so the type argument is inferred from it.
    /// </summary>
    public static class Lazy
    {
        public static Lazy<T> Create<T> (Func<T> valueFactory)
        {
            return new Lazy<T> (valueFactory);
        }
    }
}
