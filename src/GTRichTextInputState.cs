/*
 * Snapshot of an input field's text plus selection anchor and focus string indices, taken from a
 * field and written back with Apply; the empty constructor leaves both indices at -1.
 */
using System;
using TMPro;
using UnityEngine;

[Serializable]
public class GTRichTextInputState
{
    public int selectionAnchorIndex = -1;
    public int selectionFocusIndex = -1;
    public string text = "";

    public GTRichTextInputState()
    {
    }
    
    public GTRichTextInputState(string text, int selectionAnchorIndex, int selectionFocusIndex)
    {
        this.text = text;
        this.selectionAnchorIndex = selectionAnchorIndex;
        this.selectionFocusIndex = selectionFocusIndex;
    }
    
    public GTRichTextInputState(TMP_InputField fromField)
    {
        this.text = fromField.text;
        this.selectionAnchorIndex = fromField.selectionStringAnchorPosition;
        this.selectionFocusIndex = fromField.selectionStringFocusPosition;
    }
    
    public GTRichTextInputState(string text)
    {
        this.text = text;
        // Both indices land on the last character, so "abc" gives 2; an empty string gives -1.
        this.selectionAnchorIndex = text.Length - 1;
        this.selectionFocusIndex = text.Length - 1;
    }

    public void Apply(TMP_InputField toField)
    {
        // Clearing first makes the next assignment a real change even when the text already
        // matches.
        toField.text = "";
        toField.text = text;
        // Selection is set after the text so the indices apply to the new content.
        toField.selectionStringAnchorPosition = selectionAnchorIndex;
        toField.selectionStringFocusPosition = selectionFocusIndex;
    }
}
