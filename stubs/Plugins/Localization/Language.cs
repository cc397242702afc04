// Stand-in for GameToolkit.Localization (the localization plug-in is not rebuilt here): a language, known by its code.
using System;
using UnityEngine;

namespace GameToolkit.Localization
{
    [Serializable]
    public class Language : IEquatable<Language>
    {
        [SerializeField] private string m_Name;
        [SerializeField] private string m_Code;

        public Language(string name, string code)
        {
            m_Name = name;
            m_Code = code;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string Code
        {
            get { return m_Code; }
        }

        public bool Equals(Language other)
        {
            return !ReferenceEquals(other, null) && m_Code == other.m_Code;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Language);
        }

        public override int GetHashCode()
        {
            return m_Code == null ? 0 : m_Code.GetHashCode();
        }

        public static bool operator ==(Language left, Language right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(Language left, Language right)
        {
            return !(left == right);
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
