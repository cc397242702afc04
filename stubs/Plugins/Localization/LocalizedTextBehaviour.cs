// Stand-in for GameToolkit.Localization (the localization plug-in is not rebuilt here): writes a localized text into the
// TMP_Text (or UI Text) beside it, on enable, when set, and when the language changes.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameToolkit.Localization
{
    public class LocalizedTextBehaviour : MonoBehaviour
    {
        [SerializeField] private LocalizedText m_LocalizedAsset;
        [SerializeField] private string[] m_FormatArgs = new string[0];
        private object m_FormattedAsset;

        public LocalizedText LocalizedAsset
        {
            get { return m_LocalizedAsset; }
            set
            {
                m_LocalizedAsset = value;
                m_FormattedAsset = null;
                UpdateComponentValue();
            }
        }

        public string[] FormatArgs
        {
            get { return m_FormatArgs; }
            set
            {
                m_FormatArgs = value ?? new string[0];
                UpdateComponentValue();
            }
        }

        /// <summary>
        /// A text that formats itself (the game's GTFormattedLocalizedText); shown through its ToString, which
        /// formats anew on each call. Replaces LocalizedAsset/FormatArgs until LocalizedAsset is set again.
        /// </summary>
        public object FormattedAsset
        {
            get { return m_FormattedAsset; }
            set
            {
                m_FormattedAsset = value;
                UpdateComponentValue();
            }
        }

        private void OnEnable()
        {
            Localization.Instance.LocaleChanged += OnLocaleChanged;
            UpdateComponentValue();
        }

        private void OnDisable()
        {
            Localization.Instance.LocaleChanged -= OnLocaleChanged;
        }

        private void OnLocaleChanged(Language language)
        {
            UpdateComponentValue();
        }

        private void UpdateComponentValue()
        {
            var value = GetText();
            if (value == null) return;

            var tmpText = GetComponent<TMP_Text>();
            if (tmpText != null)
            {
                tmpText.text = value;
                return;
            }
            var uiText = GetComponent<Text>();
            if (uiText != null) uiText.text = value;
        }

        private string GetText()
        {
            if (m_FormattedAsset != null) return m_FormattedAsset.ToString();
            if (m_LocalizedAsset == null) return null;

            var value = m_LocalizedAsset.Value;
            if (m_FormatArgs.Length == 0) return value;
            try
            {
                return string.Format(value, m_FormatArgs);
            }
            catch (FormatException)
            {
                // Callers set LocalizedAsset before FormatArgs: until the args fit, the text shows unformatted.
                return value;
            }
        }
    }
}
