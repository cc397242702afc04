/*
 * An asset that describes one juice: audio clips, visual effects that each have their own
 * manipulator, a manipulator shared by all effects, and start and finish events. Its Play methods
 * pass this asset to the GTJuice singleton through GTJuice.I, so that singleton must exist when
 * they are called. The parameterless Play and Play(Action) aim at the screen centre, UV (0.5,
 * 0.5).
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Juice Collection", menuName = "Juice/New Juice Collection", order = 1)]
public class GTJuiceDefinition : ScriptableObject
{
    [Buttons("Play Effect", "PlayDebug")]
    public ButtonsContainer debug;
    
    [System.Serializable]
    public class AudioEffectSetup
    {
        public GTAudioClipDefinition audioClip;
        public GTAudioConfigurationGenerator configuration;
        /// <summary>
        /// When true, GTJuice waits for this clip to finish before firing the finish callbacks. It
        /// defaults to true, so a new entry counts.
        /// </summary>
        public bool isOnFinishedContributor = true;
    }
    
    [System.Serializable]
    public class JuiceEffectSetup
    {
        public GTBaseJuiceEffectDefinition effect;
        public GTJuiceEffectConfigurationManipulator configurationManipulator;
        /// <summary>
        /// When true, this effect's completion is counted before the finish callbacks fire. When
        /// false, the effect gets a null callback.
        /// </summary>
        public bool isOnFinishedContributor = true;
    }
    
    [Header("Audio")]
    public List<AudioEffectSetup> audioClips;
    [Header("Effects")]
    public List<JuiceEffectSetup> effects;
    /// <summary>
    /// Combined with each entry's own manipulator for every effect in effects. A manipulator passed
    /// by the caller is then applied on top of it by GTJuice.
    /// </summary>
    public GTJuiceEffectConfigurationManipulator configurationManipulator;
    
    [Header("Events")]
    public SimpleEvent onStart;
    /// <summary>
    /// Invoked after the caller's callback, once every contributor has finished, or at once if
    /// there are none.
    /// </summary>
    public SimpleEvent onFinished;

    void PlayDebug()
    {
        
    }

    #region Take in world position
    public void PlayUV(Vector2 uv, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        GTJuice.I.PlayUV(this, uv, manipulator, onFinished);
    }

    public void Play(Component obj, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        GTJuice.I.Play(this, obj, manipulator, onFinished);
    }

    public void Play(GameObject obj, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        GTJuice.I.Play(this, obj, manipulator, onFinished);
    }
    
    public void Play(Vector3 worldPosition, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        GTJuice.I.Play(this, worldPosition, manipulator, onFinished);
    }
    
    public void Play(Vector2 xy, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        GTJuice.I.Play(this, xy, manipulator, onFinished);
    }
    
    public void Play()
    {
        // The cast selects the overload without a manipulator. A bare null would match both the
        // Action and the manipulator overloads of PlayUV.
        GTJuice.I.PlayUV(this, Vector2.one * 0.5f, (Action)null);
    }
    
    public void Play(Action onFinished)
    {
        GTJuice.I.PlayUV(this, Vector2.one * 0.5f, onFinished);
    }
    #endregion
    
    public void PlayUV(Vector2 uv, Action onFinished = null)
    {
        GTJuice.I.PlayUV(this, uv, onFinished);
    }

    public void Play(Component obj, Action onFinished = null)
    {
        GTJuice.I.Play(this, obj, onFinished);
    }

    public void Play(GameObject obj, Action onFinished = null)
    {
        GTJuice.I.Play(this, obj, onFinished);
    }
    
    public void Play(Vector3 worldPosition, Action onFinished = null)
    {
        GTJuice.I.Play(this, worldPosition, onFinished);
    }
    
    public void Play(Vector2 xy, Action onFinished = null)
    {
        GTJuice.I.Play(this, xy, onFinished);
    }
}
