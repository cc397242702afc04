// Stand-in for NaughtyAttributes (an editor plug-in, not rebuilt here): the attribute the game uses.
using System;

namespace NaughtyAttributes
{
    /// <summary>
    /// Inspector-only; does nothing. (Where the game's global ReadOnlyAttribute exists, it is the one the game's files bind to.)
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = true)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}
