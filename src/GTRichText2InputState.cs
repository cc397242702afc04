/*
 * Serializable snapshot of a TextMeshPro input field's text and its selection anchor and focus
 * string positions. It can be captured from a field and later applied back to one.
 */
using System;
using TMPro;

[Serializable]
public class GTRichText2InputState
{
	public GTRichText2InputState() { }
	public GTRichText2InputState(string text, int selectionAnchorIndex, int selectionFocusIndex)
	{
		this.text = text;
		this.selectionAnchorIndex = selectionAnchorIndex;
		this.selectionFocusIndex = selectionFocusIndex;
	}

	// copy from field
	public GTRichText2InputState(TMP_InputField fromField)
	{
		text = fromField.text;
		selectionAnchorIndex = fromField.selectionStringAnchorPosition;
		selectionFocusIndex = fromField.selectionStringFocusPosition;
	}

	public GTRichText2InputState(string text)
	{
		this.text = text;
		// Puts the anchor and focus on the last character index. An empty string gives -1,
		// matching the field defaults.
		selectionAnchorIndex = text.Length - 1;
		selectionFocusIndex = text.Length - 1;
	}

	public string text = "";
	public int selectionAnchorIndex = -1;
	public int selectionFocusIndex = -1;

	public void Apply(TMP_InputField toField)
	{
		toField.text = "";
		toField.text = text;
		// The selection is set after the text so the positions index into the restored string.
		toField.selectionStringAnchorPosition = selectionAnchorIndex;
		toField.selectionStringFocusPosition = selectionFocusIndex;
	}
}
