// Stand-in for Sirenix Odin Inspector (an editor plug-in, not rebuilt here): the base class and attribute the game uses.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// Odin serializes fields Unity can't (dictionaries, interfaces); here the host gives such fields their values in code.
    /// </summary>
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// Inspector-only; does nothing. (Where the game's global ReadOnlyAttribute exists, it is the one the game's files bind to.)
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public class ReadOnlyAttribute : Attribute
    {
    }
}
