/*
 * Describes per-field changes to an effect configuration. Each value is paired with a mode that
 * either multiplies (or, for text, appends) or replaces. Apply(manipulator) merges two
 * manipulators into a new one without changing either, and GTJuice uses it to stack the caller's,
 * the definition's and each effect's manipulators. Apply(configuration) then writes the changes
 * onto a configuration in place. The defaults change nothing under Multiply (factors of 1, white,
 * a direction of ones, empty text), except delay: it defaults to 0, so it zeroes any delay it
 * multiplies.
 */
using System;
using UnityEngine;

[Serializable]
public class GTJuiceEffectConfigurationManipulator
{
    /// <summary>
    /// Multiply is the first member, value 0, so it is the default mode of every field. For text,
    /// Multiply means concatenation.
    /// </summary>
    public enum OverrideEffect
    {
        Multiply,
        Override
    }
    
    public OverrideEffect delayManipulation;
    public float delay;
    public OverrideEffect speedManipulation;
    public float speed = 1f;
    public OverrideEffect durationManipulation;
    public float duration = 1f;
    public OverrideEffect strengthManipulation;
    public float strength = 1f;
    public OverrideEffect sizeManipulation;
    public float size = 1f;
    public OverrideEffect colorManipulation;
    public Color color = Color.white;
    public OverrideEffect directionManipulation;
    public Vector3 direction = Vector3.one;
    public OverrideEffect textManipulation;
    public string text = "";

    /// <summary>
    /// For each field, the result's mode is Override if the other manipulator's mode is Override,
    /// and this manipulator's mode otherwise. The result's value follows only this manipulator's
    /// mode. Example: this speed 2 with Multiply and other speed 3 with Override give speed 6 with
    /// mode Override.
    /// </summary>
    public GTJuiceEffectConfigurationManipulator Apply(GTJuiceEffectConfigurationManipulator otherManipulator)
    {
        // A fresh instance, so neither input is changed. Every field of it is assigned below.
        var outputManipulator = new GTJuiceEffectConfigurationManipulator();

        outputManipulator.delayManipulation = otherManipulator.delayManipulation == OverrideEffect.Override
            ? OverrideEffect.Override
            : delayManipulation;
        
        switch (delayManipulation)
        {
            case OverrideEffect.Multiply:
                // With both delays at their default of 0, the merged delay stays 0.
                outputManipulator.delay = otherManipulator.delay * delay;
                break;
            case OverrideEffect.Override:
                // Under Override this manipulator's value wins even when the other manipulator was
                // also marked Override.
                outputManipulator.delay = delay;
                break;
        }
        
        outputManipulator.speedManipulation = otherManipulator.speedManipulation == OverrideEffect.Override
            ? OverrideEffect.Override
            : speedManipulation;
        
        switch (speedManipulation)
        {
            case OverrideEffect.Multiply:
                outputManipulator.speed = otherManipulator.speed * speed;
                break;
            case OverrideEffect.Override:
                outputManipulator.speed = speed;
                break;
        }
        
        outputManipulator.durationManipulation = otherManipulator.durationManipulation == OverrideEffect.Override
            ? OverrideEffect.Override
            : durationManipulation;
        
        switch (durationManipulation)
        {
            case OverrideEffect.Multiply:
                outputManipulator.duration = otherManipulator.duration * duration;
                break;
            case OverrideEffect.Override:
                outputManipulator.duration = duration;
                break;
        }
        
        outputManipulator.strengthManipulation = otherManipulator.strengthManipulation == OverrideEffect.Override
            ? OverrideEffect.Override
            : strengthManipulation;
        
        switch (strengthManipulation)
        {
            case OverrideEffect.Multiply:
                outputManipulator.strength = otherManipulator.strength * strength;
                break;
            case OverrideEffect.Override:
                outputManipulator.strength = strength;
                break;
        }
        
        outputManipulator.sizeManipulation = otherManipulator.sizeManipulation == OverrideEffect.Override
            ? OverrideEffect.Override
            : sizeManipulation;
        
        switch (sizeManipulation)
        {
            case OverrideEffect.Multiply:
                outputManipulator.size = otherManipulator.size * size;
                break;
            case OverrideEffect.Override:
                outputManipulator.size = size;
                break;
        }
        
        outputManipulator.colorManipulation = otherManipulator.colorManipulation == OverrideEffect.Override
            ? OverrideEffect.Override
            : colorManipulation;
        
        switch (colorManipulation)
        {
            case OverrideEffect.Multiply:
                // Unity multiplies colours per channel: white (1,1,1,1) times (1,0,0,1) gives red.
                outputManipulator.color = otherManipulator.color * color;
                break;
            case OverrideEffect.Override:
                outputManipulator.color = color;
                break;
        }
        
        outputManipulator.directionManipulation = otherManipulator.directionManipulation == OverrideEffect.Override
            ? OverrideEffect.Override
            : directionManipulation;
        
        switch (directionManipulation)
        {
            case OverrideEffect.Multiply:
                outputManipulator.direction = otherManipulator.direction.Times(direction);
                break;
            case OverrideEffect.Override:
                outputManipulator.direction = direction;
                break;
        }
        
        outputManipulator.textManipulation = otherManipulator.textManipulation == OverrideEffect.Override
            ? OverrideEffect.Override
            : textManipulation;
        
        switch (textManipulation)
        {
            case OverrideEffect.Multiply:
                // The other manipulator's text comes first: other "+" and this "5" give "+5".
                outputManipulator.text = otherManipulator.text + text;
                break;
            case OverrideEffect.Override:
                outputManipulator.text = text;
                break;
        }

        return outputManipulator;
    }

    /// <summary>
    /// Changes the given configuration in place, so a caller that needs the original values must
    /// take a Copy first. Example: configuration duration 2 and manipulator duration 0.5 with
    /// Multiply give 1. Override replaces the field outright.
    /// </summary>
    public void Apply(GTJuiceEffectConfiguration configuration)
    {
        switch (delayManipulation)
        {
            case OverrideEffect.Multiply:
                configuration.delay *= delay;
                break;
            case OverrideEffect.Override:
                configuration.delay = delay;
                break;
        }
        
        switch (speedManipulation)
        {
            case OverrideEffect.Multiply:
                configuration.speed *= speed;
                break;
            case OverrideEffect.Override:
                configuration.speed = speed;
                break;
        }
        
        switch (durationManipulation)
        {
            case OverrideEffect.Multiply:
                configuration.duration *= duration;
                break;
            case OverrideEffect.Override:
                configuration.duration = duration;
                break;
        }
        
        switch (strengthManipulation)
        {
            case OverrideEffect.Multiply:
                configuration.strength *= strength;
                break;
            case OverrideEffect.Override:
                configuration.strength = strength;
                break;
        }
        
        switch (sizeManipulation)
        {
            case OverrideEffect.Multiply:
                configuration.size *= size;
                break;
            case OverrideEffect.Override:
                configuration.size = size;
                break;
        }
        
        switch (colorManipulation)
        {
            case OverrideEffect.Multiply:
                configuration.color *= color;
                break;
            case OverrideEffect.Override:
                configuration.color = color;
                break;
        }

        switch (directionManipulation)
        {
            case OverrideEffect.Multiply:
                configuration.direction = configuration.direction.Times(direction);
                break;
            case OverrideEffect.Override:
                configuration.direction = direction;
                break;
        }

        switch (textManipulation)
        {
            case OverrideEffect.Multiply:
                // This manipulator's text is appended after the configuration's existing text.
                configuration.text = configuration.text + text;
                break;
            case OverrideEffect.Override:
                configuration.text = text;
                break;
        }
    }
}
