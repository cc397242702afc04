/*
 * Extension methods that reshape, inspect or invert Unity AnimationCurves. Every set* preset and
 * the wrap-mode helpers change the given curve in place and return that same instance, so calls
 * can be chained, for example setEaseIn().clamp(). Each preset first removes all existing keys and
 * then adds fixed keys, so the result does not depend on what the curve held before. FlipXY
 * samples a curve, builds the swapped curve, smooths it, then uses CalculateMaxVariance to drop
 * interior keys while the pruned copy stays close to an untouched reference copy.
 */
using UnityEngine;

public static class GTAnimationCurveExtension {

    /// <summary>
    /// Logs one summary line with the key count and both wrap modes, then one line per key with its
    /// time, value, tangents and tangentMode.
    /// </summary>
    public static void debugLog(this AnimationCurve v) {
        Debug.Log("keys: " + v.length + "; postWrapMode: " + v.postWrapMode + "; preWrapMode: " + v.preWrapMode);
        for (int i = 0; i < v.keys.Length; i++) {
            Keyframe key = v.keys[i];
            Debug.Log("key: " + i + "; time: " + key.time + "; value: " + key.value + "; inTangent: " + key.inTangent + "; outTangent: " + key.outTangent + "; tangentMode: " + key.tangentMode);
        }
    }

    /// <summary>
    /// Sets the same wrap mode on both sides, so evaluating before the first key or after the last
    /// one holds the end value; loop and pingpong below follow the same pattern with a different
    /// mode.
    /// </summary>
    public static AnimationCurve clamp(this AnimationCurve v) {
        v.preWrapMode = WrapMode.ClampForever;
        v.postWrapMode = WrapMode.ClampForever;
        return v;
    }

    public static AnimationCurve loop(this AnimationCurve v) {
        v.preWrapMode = WrapMode.Loop;
        v.postWrapMode = WrapMode.Loop;
        return v;
    }

    public static AnimationCurve pingpong(this AnimationCurve v) {
        v.preWrapMode = WrapMode.PingPong;
        v.postWrapMode = WrapMode.PingPong;
        return v;
    }

    public static AnimationCurve setConstant(this AnimationCurve v, float constantValue = 0f, float duration = 1f) {
        // Removes from the front until nothing is left, so the two keys added below replace the
        // old keys instead of being merged with them.
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        // Both keys share one value and have flat tangents, so Evaluate returns constantValue over
        // the whole span from 0 to duration.
        var keystart = new Keyframe(0f * duration, constantValue, 0f, 0f);
        var keyend = new Keyframe(1f * duration, constantValue, 0f, 0f);

        keystart.tangentMode = 10;
        keyend.tangentMode = 10;

        v.AddKey(keystart);
        v.AddKey(keyend);

        return v;
    }

    public static AnimationCurve setLinear(this AnimationCurve v, float start = 0f, float end = 1f, float duration = 1f) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        // The tangent equals the straight-line slope, so the segment is a straight line, e.g.
        // start 0, end 10, duration 2 gives slope 5 at both keys. A duration of 0 makes the slope
        // infinite, or NaN when start equals end.
        float slope = (end - start) / duration;

        Keyframe kStart = new Keyframe(0f, start, slope, slope);
        Keyframe kEnd = new Keyframe(duration, end, slope, slope);

        kStart.tangentMode = 10;
        kEnd.tangentMode = 10;

        v.AddKey(kStart);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setStepping(this AnimationCurve v, float start = 0f, float end = 1f, float stepPercent = 0.5f, float duration = 1f) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        // Example: duration 2 and stepPercent 0.25 give keys at 0, 0.5 and 2, so the curve holds
        // start until 0.5 and end from there on.
        Keyframe kStart = new Keyframe(0f * duration, start, Mathf.Infinity, Mathf.Infinity);
        // Infinite tangents hold each key's value until the next key, so the value jumps from
        // start to end at stepPercent * duration. The step key goes in first: a stepPercent of 0
        // or 1 lands on the start or end key's time, and AddKey drops that key, not the step.
        Keyframe kMid = new Keyframe(stepPercent * duration, end, Mathf.Infinity, Mathf.Infinity);
        Keyframe kEnd = new Keyframe(1f * duration, end, Mathf.Infinity, Mathf.Infinity);

        kStart.tangentMode = 31;
        kMid.tangentMode = 31;
        kEnd.tangentMode = 31;

        v.AddKey(kMid);
        v.AddKey(kStart);
        v.AddKey(kEnd);

        return v;
    }




    // EASE IN

    public static AnimationCurve setEaseIn(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        // The two-argument Keyframe constructor gives zero tangents, so the curve leaves 0 flat
        // and reaches 1 at slope 2.5, rising slowly and then quickly.
        Keyframe kStart = new Keyframe(0f, 0f);
        Keyframe kEnd = new Keyframe(1f, 1f, 2.5f, 2.5f);

        v.AddKey(kStart);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseInModerate(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        Keyframe kStart = new Keyframe(0f, 0f);
        // The middle key keeps the value low, only 0.12 at time 0.6, and the end slope of 4 makes
        // up the rest within the last 0.4 of time.
        Keyframe kMid = new Keyframe(0.6f, 0.12f, 0.62f, 0.62f);
        Keyframe kEnd = new Keyframe(1f, 1f, 4f, 4f);

        v.AddKey(kStart);
        v.AddKey(kMid);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseInStrong(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        Keyframe kStart = new Keyframe(0f, 0f);
        Keyframe kMid = new Keyframe(0.7f, 0.04f, 0.17f, 0.17f);
        Keyframe kEnd = new Keyframe(1f, 1f, 9f, 9f);

        v.AddKey(kStart);
        v.AddKey(kMid);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseInBouncy(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        Keyframe kStart = new Keyframe(0f, 0f);
        // This is the same shape as setEaseIn but with an end slope of 4 instead of 2.5, so the
        // late rise is steeper.
        Keyframe kEnd = new Keyframe(1f, 1f, 4f, 4f);

        v.AddKey(kStart);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseInStrongBouncy(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        Keyframe kStart = new Keyframe(0f, 0f);
        // The middle key sits slightly below 0 with a negative slope, so the curve dips under its
        // start before it climbs steeply to 1.
        Keyframe kMid = new Keyframe(0.58f, -0.025f, -0.1f, -0.1f);
        Keyframe kEnd = new Keyframe(1f, 1f, 6.5f, 6.5f);

        v.AddKey(kStart);
        v.AddKey(kMid);
        v.AddKey(kEnd);

        return v;
    }




    // EASE OUT

    public static AnimationCurve setEaseOut(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        // This mirrors setEaseIn: the slope of 2.5 is at the start and the end is flat, so the
        // value rises quickly and then settles.
        Keyframe kStart = new Keyframe(0f, 0f, 2.5f, 2.5f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseOutModerate(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        Keyframe kStart = new Keyframe(0f, 0f, 4, 4);
        Keyframe kMid = new Keyframe(0.4f, 0.88f, 0.62f, 0.62f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kMid);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseOutStrong(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        Keyframe kStart = new Keyframe(0f, 0f, 9f, 9f);
        Keyframe kMid = new Keyframe(0.3f, 0.96f, 0.17f, 0.17f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kMid);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseOutBouncy(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        Keyframe kStart = new Keyframe(0f, 0f, 4f, 4f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseOutStrongBouncy(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        Keyframe kStart = new Keyframe(0f, 0f, 6.5f, 6.5f);
        // The middle value of 1.025 with a negative slope makes the curve overshoot 1 and then
        // come back down to it at the end.
        Keyframe kMid = new Keyframe(0.42f, 1.025f, -0.1f, -0.1f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kMid);
        v.AddKey(kEnd);

        return v;
    }




    // EASE IN OUT

    public static AnimationCurve setEaseInOut(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }
        // Zero tangents at both ends give the Hermite curve 3t² − 2t³, e.g. 0.15625 at t 0.25 and
        // 0.5 at t 0.5.
        Keyframe kStart = new Keyframe(0f, 0f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseInOutStrong(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }

        Keyframe kStart = new Keyframe(0f, 0f);
        // The middle keys hold the value near 0 until 0.35 and near 1 from 0.65, so most of the
        // change happens in the central 0.3 of time.
        Keyframe kMid1 = new Keyframe(0.35f, 0.02f, 0.15f, 0.15f);
        Keyframe kMid2 = new Keyframe(0.65f, 0.98f, 0.15f, 0.15f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kMid1);
        v.AddKey(kMid2);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseInOutModerate(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }

        Keyframe kStart = new Keyframe(0f, 0f);
        Keyframe kMid1 = new Keyframe(0.25f, 0.015f, 0.15f, 0.15f);
        Keyframe kMid2 = new Keyframe(0.75f, 0.985f, 0.15f, 0.15f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kMid1);
        v.AddKey(kMid2);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseInOutBouncy(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }

        Keyframe kStart = new Keyframe(0f, 0f);
        // These middle keys have zero tangents and lie outside 0..1, so the curve undershoots to
        // −0.05 and overshoots to 1.05, staying flat at each extreme.
        Keyframe kMid1 = new Keyframe(0.2f, -0.05f);
        Keyframe kMid2 = new Keyframe(0.8f, 1.05f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kMid1);
        v.AddKey(kMid2);
        v.AddKey(kEnd);

        return v;
    }

    public static AnimationCurve setEaseInOutStrongBouncy(this AnimationCurve v) {
        while (v.keys.Length > 0) { v.RemoveKey(0); }

        Keyframe kStart = new Keyframe(0f, 0f);
        // Negative slopes at the slightly out-of-range middle keys turn the small undershoot and
        // overshoot into dips at the 0.35 and 0.65 marks.
        Keyframe kMid1 = new Keyframe(0.35f, -0.02f, -0.14f, -0.14f);
        Keyframe kMid2 = new Keyframe(0.65f, 1.02f, -0.14f, -0.14f);
        Keyframe kEnd = new Keyframe(1f, 1f);

        v.AddKey(kStart);
        v.AddKey(kMid1);
        v.AddKey(kMid2);
        v.AddKey(kEnd);

        return v;
    }




    /**
     * Smooths the tangents of every keyframe on a curve.
     */
    public static void SmoothCurve(this AnimationCurve animationCurve) {
        // Smooths each key in turn by its index with a weight of 0; keys are only adjusted, none
        // are added or removed, so the count stays fixed for the loop.
        for (int i = 0; i < animationCurve.keys.Length; i++) {
            animationCurve.SmoothTangents(i, 0);
        }
    }


    /**
     * Flips the X and Y axis resulting in a curve who's value represents it's input and who's input represents it's output. 
     * ! Only works with curves that don't decrease with every input !
     */
    public static AnimationCurve FlipXY(this AnimationCurve animationCurve) {
        // A curve needs at least two keys
        if (animationCurve.keys.Length < 2) {
            // Returns a new curve made from the same keys, so the caller's curve is never changed,
            // even on this early exit.
            return new AnimationCurve(animationCurve.keys);
        }

        // Generate base curve (doesn't need to be very accurate yet)
        var keyframes = new System.Collections.Generic.List<Keyframe>();
        float lastValue = animationCurve.keys[0].value;
        // Samples 51 evenly spaced times from 0 to 1, step 0.02, whatever time range the curve's
        // keys cover.
        for (int step = 0; step <= 50; step++) {
            float time = step / 50f;
            float value = animationCurve.Evaluate(time);
            // The time and value are swapped, so a sample (0.3, 0.8) becomes a key at time 0.8
            // with value 0.3.
            var keyframe = new Keyframe(value, time);
            keyframes.Add(keyframe);
            if (value < lastValue) {
                // The check runs only after the key was added, so the exception stops the whole
                // method. Equal neighbouring values are allowed.
                throw new System.Exception("This method does not support curves with decreasing values");
            }
            lastValue = value;
        }
        // Both curves start from the same keys: baseCurve stays fixed as the reference, while
        // newCurve is the copy that loses keys.
        AnimationCurve baseCurve = new AnimationCurve(keyframes.ToArray());
        AnimationCurve newCurve = new AnimationCurve(keyframes.ToArray());

        // Smooth 
        baseCurve.SmoothCurve();
        newCurve.SmoothCurve();

        // Remove unnecessary points
        bool optimised = false;
        int safeCounter = 500;
        do {
            optimised = false;
            // The first and last keys are never tried, so the flipped curve keeps its full time
            // range.
            for (int i = 1; i < newCurve.keys.Length - 1; i++) {
                Keyframe middle = newCurve.keys[i];
                newCurve.RemoveKey(i);
                float variance = newCurve.CalculateMaxVariance(baseCurve);
                // On success i is decremented because the key after the removed one now sits at
                // index i and must be tested next. The threshold is in scaled, squared units: 0.05
                // allows a difference of about 0.0022 in curve values.
                if (variance >= 0 && variance <= 0.05f) {
                    optimised = true;
                    i--;
                } else {
                    // AddKey puts the key back by its time, so it returns to index i and the loop
                    // moves on to the next key.
                    newCurve.AddKey(middle);
                }
            }
            if (!optimised) {
                break;
            }
        } while (safeCounter-- > 0);

        // Each pass through the do-while uses one count, so at most about 500 passes are made and
        // reaching the limit is only logged. The pruned curve is returned either way.
        if (safeCounter <= 0) { // It took way too long
            Debug.LogError("Curve cleaning took way too long, canceled further execution");
        }

        return newCurve;
    }

    /**
     * Calculates how far off an curve is from a real curve by taking a value on the curve and comparing it to the value on the true curve
     */
    public static float CalculateMaxVariance(this AnimationCurve fromCurve, AnimationCurve trueCurve) {
        var samples = new System.Collections.Generic.List<float>();
        // Each segment of trueCurve is sampled at its start and then in quarter steps, e.g. a
        // segment from 0 to 0.02 gives 0, 0.005, 0.01 and 0.015.
        float pointsPerKeyframe = 4;

        // Evaluate points on true curve
        for (int i = 0; i < trueCurve.keys.Length - 1; i++) {
            Keyframe begin = trueCurve.keys[i];
            Keyframe end = trueCurve.keys[i + 1];
            float timeOffset = end.time - begin.time;
            float sampleTime = begin.time;
            // A segment of zero length adds no samples. A trueCurve with no keys fails at the
            // final index lookup below.
            while (sampleTime < end.time) {
                samples.Add(sampleTime);
                sampleTime += timeOffset / pointsPerKeyframe;
            }
        }
        // The last key's time is added once at the end, because the loop above stops short of each
        // segment's end.
        samples.Add(trueCurve.keys[trueCurve.keys.Length - 1].time);

        // Calculate max variance
        float maxVariance = 0;
        foreach (var sample in samples) {
            var fromValue = fromCurve.Evaluate(sample) * 100; // Multiply by 100 to make sure that everything fits proper
            var trueValue = trueCurve.Evaluate(sample) * 100;
            // Keeps the largest squared difference of the scaled values, e.g. values 0.50 and 0.51
            // become 50 and 51, giving 1.
            maxVariance = Mathf.Max(maxVariance, (fromValue - trueValue) * (fromValue - trueValue));
        }
        return maxVariance;
    }

}
