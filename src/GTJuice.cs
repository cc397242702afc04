/*
 * Plays a juice definition at a target. Each public overload turns its target (a component, game
 * object, world point, screen point or UV) into either a transform to follow or a UV coordinate,
 * then calls one private Play. That Play runs the definition's audio clips and effects and stacks
 * the definition's manipulator with an optional one from the caller. It counts the clips and
 * effects flagged as finish contributors in a counter shared through a closure. When the last
 * contributor finishes, the caller's callback and the definition's onFinished event fire.
 */
using System;
using UnityEngine;

public class GTJuice : GTSingletonBehaviour<GTJuice>
{
    [Header("Effects")]
    public GTBaseJuiceEffectDefinition[] juiceEffectDefinitions;
    
    protected override void OnSingletonInitialize()
    {
        // Gathers every effect definition asset and initializes each one when the singleton starts
        // up.
        juiceEffectDefinitions = GTResources.FindObjectsOfTypeAll<GTBaseJuiceEffectDefinition>();
        
        juiceEffectDefinitions.ForEachItem(i =>
        {
            i.Initialize();
        });
    }

    public void PlayUV(GTJuiceDefinition juiceDefinition, Vector2 uv, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        Play(juiceDefinition, null, uv, manipulator, onFinished);
    }

    public void Play(GTJuiceDefinition juiceDefinition, Component obj, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        // The effects follow the object's transform, and the zero UV is unused because the private
        // Play only reads uv when there is no transform.
        Play(juiceDefinition, obj.transform, Vector2.zero, manipulator, onFinished);
    }

    public void Play(GTJuiceDefinition juiceDefinition, GameObject obj, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        Play(juiceDefinition, obj.transform, Vector2.zero, manipulator, onFinished);
    }
    
    public void Play(GTJuiceDefinition juiceDefinition, Vector3 worldPosition, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        // The world position is converted to UV once here, so the effect stays put if that point
        // later moves on screen.
        Play(juiceDefinition, null, GTCamera.WorldToUV(worldPosition), manipulator, onFinished);
    }
    
    public void Play(GTJuiceDefinition juiceDefinition, Vector2 xy, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished = null)
    {
        Play(juiceDefinition, null, GTCamera.ScreenToUV(xy), manipulator, onFinished);
    }
    
    public void PlayUV(GTJuiceDefinition juiceDefinition, Vector2 uv, Action onFinished = null)
    {
        Play(juiceDefinition, null, uv, null, onFinished);
    }
    
    public void Play(GTJuiceDefinition juiceDefinition, Component obj, Action onFinished = null)
    {
        Play(juiceDefinition, obj.transform, Vector2.zero, null, onFinished);
    }

    public void Play(GTJuiceDefinition juiceDefinition, GameObject obj, Action onFinished = null)
    {
        Play(juiceDefinition, obj.transform, Vector2.zero, null, onFinished);
    }
    
    public void Play(GTJuiceDefinition juiceDefinition, Vector3 worldPosition, Action onFinished = null)
    {
        Play(juiceDefinition, null, GTCamera.WorldToUV(worldPosition), null, onFinished);
    }
    
    public void Play(GTJuiceDefinition juiceDefinition, Vector2 xy, Action onFinished = null)
    {
        Play(juiceDefinition, null, GTCamera.ScreenToUV(xy), null, onFinished);
    }

    /// <summary>
    /// The shared core of every overload. A non-null follow sends effects down PlayFollow,
    /// otherwise down PlayUV at uv. The caller's onFinished fires before the definition's
    /// onFinished event.
    /// </summary>
    void Play(GTJuiceDefinition juiceDefinition, Transform follow, Vector2 uv, GTJuiceEffectConfigurationManipulator manipulator, Action onFinished)
    {
        // This local is captured by the closure below, so every contributor's finish callback
        // decrements the same counter.
        var totalEffects = 0;
            
        var configurationManipulator = juiceDefinition.configurationManipulator;
        juiceDefinition.onStart?.Invoke();

        if (manipulator != null)
        {
            // Here the caller's manipulator is the receiver, so its per-field mode decides the
            // value: under Multiply the two values are multiplied, and under Override the caller's
            // value replaces the definition's.
            configurationManipulator = manipulator.Apply(configurationManipulator);
        }

        Action onFinishedMultiCheck = () =>
        {
            // Example: with two contributors the counter is 2, the first finish takes it to 1, and
            // the second takes it to 0 and fires both callbacks once.
            totalEffects--;

            if (totalEffects == 0)
            {
                onFinished?.Invoke();
                juiceDefinition.onFinished?.Invoke();
            }
        };

        for (var i = 0; i < juiceDefinition.audioClips.Count; i++)
        {
            // Every clip plays. The contributor flag only decides whether its finish is counted.
            // Each play gets a freshly generated audio configuration.
            var playback = juiceDefinition.audioClips[i].audioClip.Play(follow, juiceDefinition.audioClips[i].configuration.Generate());
            
            if (juiceDefinition.audioClips[i].isOnFinishedContributor)
            {
                totalEffects++;
                playback.AddOnFinishedPlayingListener(onFinishedMultiCheck);
            }
        }

        for (var i = 0; i < juiceDefinition.effects.Count; i++)
        {
            // Builds a new combined manipulator for this effect, leaving both the definition-level
            // and the per-effect manipulator unchanged.
            var outputConfigurationManipulator = configurationManipulator.Apply(juiceDefinition.effects[i].configurationManipulator);
            // Non-contributing effects get a null callback, so their completion never touches the
            // counter.
            Action onFinishedMultiCheckEffect = null;
            
            if (juiceDefinition.effects[i].isOnFinishedContributor)
            {
                totalEffects++;
                onFinishedMultiCheckEffect = onFinishedMultiCheck;
            }

            if (follow != null)
            {
                juiceDefinition.effects[i].effect.PlayFollow(follow, outputConfigurationManipulator, onFinishedMultiCheckEffect);
            }
            else
            {
                juiceDefinition.effects[i].effect.PlayUV(uv, outputConfigurationManipulator, onFinishedMultiCheckEffect);
            }
        }

        // With no contributors nothing would ever decrement the counter, so the callbacks fire
        // right away inside this call.
        if (totalEffects == 0)
        {
            onFinished?.Invoke();
            juiceDefinition.onFinished?.Invoke();
        }
    }
}
