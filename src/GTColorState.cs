/*
 * Keeps two stored colors and either copies one onto the Image and TMP_Text on the same object or
 * captures their current color back into a slot. The Buttons attributes list these methods by name
 * for the inspector. The static broadcast sends SetFirstColorState or SetSecondColorState to every
 * component on an object and its children, so a whole hierarchy switches state at once.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class GTColorState : MonoBehaviour {

	[Header("References")]
	public Image image;
	public TMP_Text textField;

	[Header("Settings")]
	public Color state1 = new Color (1, 1, 1);
	public Color state2 = new Color (1, 1, 1);

	[Header("Helpers")]
	[Buttons(new string[] { "c = State 1", "ReadState1", "c = State 2", "ReadState2" } )]
	public ButtonsContainer read;
	[Buttons(new string[] { "State 1 = c", "RememberToState1", "State 2 = c","RememberToState2" } )]
	public ButtonsContainer remember;
	[Buttons("Swap")]
	public ButtonsContainer swap;
	[Buttons("ResetReferences")]
	public ButtonsContainer references;


	public void RememberToState1()
	{
		state1 = GetColor ();
	}

	public void RememberToState2()
	{
		state2 = GetColor ();
	}

	public void ReadState1()
	{
		SetColor (state1);
	}

	public void ReadState2()
	{
		SetColor (state2);
	}

	public void Swap(){
		Color tmp = state1;
		state1 = state2;
		state2 = tmp;
	}

	public void ResetReferences() {
		image = GetComponent<Image> ();
		textField = GetComponent<TMP_Text> ();
	}

	/// <summary>
	/// Unity calls Reset when the component is added or reset, so state1 starts as the color
	/// already shown.
	/// </summary>
	void Reset(){
		ResetReferences ();
		RememberToState1 ();
	}

	public static void BroadcastColorState(Component component, bool firstState)
	{
		BroadcastColorState (component.gameObject, firstState);
	}

	public static void BroadcastColorState(GameObject gameObject, bool firstState)
	{
		if (firstState)
			gameObject.BroadcastMessage ("SetFirstColorState", SendMessageOptions.DontRequireReceiver);
		else
			gameObject.BroadcastMessage ("SetSecondColorState", SendMessageOptions.DontRequireReceiver);
	}

	public void SetColorState(bool firstState)
	{
		if (firstState)
			SetFirstColorState ();
		else
			SetSecondColorState ();
	}

	public void SetFirstColorState(){
		SetColor (state1);
	}

	public void SetSecondColorState(){
		SetColor (state2);
	}

	/// <summary>
	/// The Image takes priority over the text field; with neither, transparent black is returned.
	/// </summary>
	Color GetColor(){
		if (image != null)
			return image.color;
		if (textField != null)
			return textField.color;
		return default(Color);
	}

	/// <summary>
	/// Unlike GetColor, this writes to both targets when both exist.
	/// </summary>
	void SetColor(Color color){
		if (image != null)
			image.color = color;
		if (textField != null)
			textField.color = color;
	}

}
