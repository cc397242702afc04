// Stand-in for TMPro.TMP_InputField (TextMesh Pro is not rebuilt here): the text and selection of a field; setting
// a different text is announced to onValueChanged, as in TextMesh Pro.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[SerializeField] protected string m_Text = string.Empty;
		[SerializeField] protected int m_CharacterLimit = 0;
		[SerializeField] private OnChangeEvent m_OnValueChanged = new OnChangeEvent();

		private int m_StringSelectAnchorPosition;
		private int m_StringSelectFocusPosition;

		public string text
		{
			get { return m_Text; }
			set
			{
				string newText = value ?? string.Empty;
				if (m_CharacterLimit > 0 && newText.Length > m_CharacterLimit) newText = newText.Substring(0, m_CharacterLimit);
				if (m_Text == newText) return;
				m_Text = newText;
				// The selection stays inside the new text.
				m_StringSelectAnchorPosition = Mathf.Clamp(m_StringSelectAnchorPosition, 0, m_Text.Length);
				m_StringSelectFocusPosition = Mathf.Clamp(m_StringSelectFocusPosition, 0, m_Text.Length);
				m_OnValueChanged.Invoke(m_Text);
			}
		}

		// 0 means no limit; longer texts set later are cut to it.
		public int characterLimit
		{
			get { return m_CharacterLimit; }
			set { m_CharacterLimit = value; }
		}

		// Selection ends as string indices, kept within 0..text.Length.
		public int selectionStringAnchorPosition
		{
			get { return m_StringSelectAnchorPosition; }
			set { m_StringSelectAnchorPosition = Mathf.Clamp(value, 0, m_Text.Length); }
		}

		public int selectionStringFocusPosition
		{
			get { return m_StringSelectFocusPosition; }
			set { m_StringSelectFocusPosition = Mathf.Clamp(value, 0, m_Text.Length); }
		}

		public OnChangeEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}
	}
}
