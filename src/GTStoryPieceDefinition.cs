/*
 * An asset for one line of a story. It holds the speaker, screen side, localized text with format
 * arguments, optional audio, start and end events, and an optional scene context. The context's
 * highlight size comes from the serialized contextSize until GTStoryPieceContext installs a size
 * callback.
 */
using System;
using UnityEngine;
using GameToolkit.Localization;
using UnityEngine.Events;

[CreateAssetMenu(fileName = "Story Piece", menuName = "Story/Story Piece", order = 1)]
public class GTStoryPieceDefinition : LocalizedText
{
    [Header("Setup")]
    public GTStoryCharacterDefinition character;
    [EnumButtons(1)]
    public GTStoryPieceSide side;

    [Header("Context")]
    public GameObject context;

    private Func<Vector2> sizeGetterCallback = null;

    [SerializeField]
    private Vector2 contextSize = new Vector2(100, 100);
    public bool otherwiseShowBackground = true;

    [Header("Events")]
    public SimpleEvent onStart;
    public SimpleEvent onEnd;

    [Header("Script")]
    public GTBaseAudioClip audioClip;
    /// <summary>
    /// Passed to Format by GTStoryPieceDisplay to fill the localized text.
    /// </summary>
    public string[] arguments;

    /// <summary>
    /// Once a callback is set, it stays in use; nothing here switches back to contextSize.
    /// </summary>
    private bool useCallback;

    public Vector2 GetContextSize()
    {
        if (!useCallback)
        {
            return contextSize;
        }
        else
        {
            return sizeGetterCallback();
        }
    }

    public void SetSizeGetterCallback(Func<Vector2> sizeGetterCallback)
    {
        this.sizeGetterCallback = sizeGetterCallback;
        useCallback = true;
    }
}
