using System;

namespace NorviVel
{
    /// <summary>
    /// Marks an inspector field that may be left empty, so a check for unset references passes
    /// it by.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IgnoreNullCheckAttribute : Attribute
    {
    }
}
