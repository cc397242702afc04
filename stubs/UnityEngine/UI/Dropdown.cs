// Stand-in for UnityEngine.UI.Dropdown (Unity is not rebuilt here): a list of options and the chosen index.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	/// <summary>
	/// This stub shows no caption, so setting value or adding options refreshes no label, whereas
	/// Unity's Dropdown refreshes its caption on both.
	/// </summary>
	public class Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			[SerializeField] private string m_Text;

			public OptionData() { }

			public OptionData(string text)
			{
				m_Text = text;
			}

			public string text
			{
				get { return m_Text; }
				set { m_Text = value; }
			}
		}

		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[SerializeField] private int m_Value;
		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();
		[SerializeField] private DropdownEvent m_OnValueChanged = new DropdownEvent();

		public List<OptionData> options
		{
			get { return m_Options; }
			set { m_Options = value; }
		}

		public DropdownEvent onValueChanged
		{
			get { return m_OnValueChanged; }
			set { m_OnValueChanged = value; }
		}

		// Kept within the options; a change is announced to onValueChanged.
		public int value
		{
			get { return m_Value; }
			set { Set(value, true); }
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options) m_Options.Add(new OptionData(option));
		}

		private void Set(int input, bool sendCallback)
		{
			if (input == m_Value || m_Options.Count == 0) return;
			m_Value = Mathf.Clamp(input, 0, m_Options.Count - 1);
			if (sendCallback) m_OnValueChanged.Invoke(m_Value);
		}
	}
}
