/*
 * An asset that pairs a character's localized name text with its sprite for the story displays.
 */
using GameToolkit.Localization;
using UnityEngine;

[CreateAssetMenu(fileName = "Story Character", menuName = "Story/Story Character", order = 1)]
public class GTStoryCharacterDefinition : LocalizedText
{
    public Sprite characterSprite;
}
