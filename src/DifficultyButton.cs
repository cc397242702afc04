/*
 * Labels a button with a difficulty's name and, on click, passes that difficulty to the given
 * selector.
 */
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class DifficultyButton : MonoBehaviour
{
    public Button button;
    public TMP_Text buttonText;

    public void Setup(DifficultySelector difficultySelector, Difficulty difficulty)
    {
        buttonText.text = difficulty.name;

        button.onClick.AddListener(() =>
        {
            difficultySelector.SelectDifficulty(difficulty);
        });
    }
}
