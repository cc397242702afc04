using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class Transition : GTSingletonBehaviour<Transition>
{
	public enum TransitionState {
		None,
		Unpopped,
		Popped
	}

	/// <summary>
	/// Shared by every Pop and Unpop call; each call overwrites it, so IsBlocked and
	/// IsTransitionLabelActive reflect only the most recent call. Until the first call the transform
	/// is null and the label is "", the label poppers have by default.
	/// </summary>
	static Transform activeTransform;
	/// <summary>
	/// Set only inside this class, always together with activeTransform, so outside code changes it
	/// only by making a Pop or Unpop call.
	/// </summary>
	public static string activeTransitionLabel { get; private set; } = "";



	/// <summary>
	/// When checked, each Pop and Unpop variant logs its own name, the context name and the label
	/// before it acts.
	/// </summary>
	[Header("Settings")]
	public bool debug = false;
	static bool isDebug{
		get {
			if (Transition.I == null)
				return false;
			return Transition.I.debug;
		}
	}
	/// <summary>
	/// Each value selects the curve field of the same name in GetAnimationCurveCopy; those fields
	/// are filled in the inspector.
	/// </summary>
	public enum AnimationType {
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
		EaseInStrong,
		EaseOutStrong,
		EaseInOutStrong,
		EaseInReflex,
		EaseOutReflex,
		EaseInOutReflex,
		EaseInStrongReflex,
		EaseOutStrongReflex,
		EaseInOutStrongReflex,
		EaseInElastic,
		EaseOutElastic,
		EaseInOutElastic
	}

	[Header("Linear")]
	[Height(50f)]
	public AnimationCurve Linear;
	[Header("Ease Simple")]
	[Height(50f)]
	public AnimationCurve EaseIn;
	[Height(50f)]
	public AnimationCurve EaseOut;
	[Height(50f)]
	public AnimationCurve EaseInOut;

	[Header("Ease Strong")]
	[Height(50f)]
	public AnimationCurve EaseInStrong;
	[Height(50f)]
	public AnimationCurve EaseOutStrong;
	[Height(50f)]
	public AnimationCurve EaseInOutStrong;

	[Header("Ease Reflex")]
	[Height(50f)]
	public AnimationCurve EaseInReflex;
	[Height(50f)]
	public AnimationCurve EaseOutReflex;
	[Height(50f)]
	public AnimationCurve EaseInOutReflex;

	[Header("Ease Strong Reflex")]
	[Height(50f)]
	public AnimationCurve EaseInStrongReflex;
	[Height(50f)]
	public AnimationCurve EaseOutStrongReflex;
	[Height(50f)]
	public AnimationCurve EaseInOutStrongReflex;

	[Header("Ease Elastic")]
	[Height(50f)]
	public AnimationCurve EaseInElastic;
	[Height(50f)]
	public AnimationCurve EaseOutElastic;
	[Height(50f)]
	public AnimationCurve EaseInOutElastic;

	protected override void OnSingletonInitialize() {
		
	}

	/// <summary>
	/// Hands out a copy, so an animation built from it can never change the inspector curve it came
	/// from.
	/// </summary>
	public static AnimationCurve GetAnimationCurveCopy(AnimationType type) {
		switch (type) {
		case AnimationType.Linear:
			return CopyCurve(I.Linear);
		case AnimationType.EaseIn:
			return CopyCurve(I.EaseIn);
		case AnimationType.EaseOut:
			return CopyCurve(I.EaseOut);
		case AnimationType.EaseInOut:
			return CopyCurve(I.EaseInOut);
		case AnimationType.EaseInStrong:
			return CopyCurve(I.EaseInStrong);
		case AnimationType.EaseOutStrong:
			return CopyCurve(I.EaseOutStrong);
		case AnimationType.EaseInOutStrong:
			return CopyCurve(I.EaseInOutStrong);
		case AnimationType.EaseInReflex:
			return CopyCurve(I.EaseInReflex);
		case AnimationType.EaseOutReflex:
			return CopyCurve(I.EaseOutReflex);
		case AnimationType.EaseInOutReflex:
			return CopyCurve(I.EaseInOutReflex);
		case AnimationType.EaseInStrongReflex:
			return CopyCurve(I.EaseInStrongReflex);
		case AnimationType.EaseOutStrongReflex:
			return CopyCurve(I.EaseOutStrongReflex);
		case AnimationType.EaseInOutStrongReflex:
			return CopyCurve(I.EaseInOutStrongReflex);
		case AnimationType.EaseInElastic:
			return CopyCurve(I.EaseInElastic);
		case AnimationType.EaseOutElastic:
			return CopyCurve(I.EaseOutElastic);
		case AnimationType.EaseInOutElastic:
			return CopyCurve(I.EaseInOutElastic);
		}
		// Reached only for values that are not listed, such as an int cast to AnimationType; these
		// get the Linear curve.
		return CopyCurve(I.Linear);
	}

	/// <summary>
	/// Builds a new curve from the keyframes and carries over both wrap modes, which decide what
	/// Evaluate returns before the first key and after the last one. ac must not be null.
	/// </summary>
	public static AnimationCurve CopyCurve(AnimationCurve ac) {
		return new AnimationCurve(ac.keys) { postWrapMode = ac.postWrapMode, preWrapMode = ac.preWrapMode };
	}

	/// <summary>
	/// Compares by string equality against the label of the most recent Pop or Unpop call, so it
	/// says nothing about whether that transition is still running.
	/// </summary>
	public static bool IsTransitionLabelActive(string transitionLabel) 
	{
		return activeTransitionLabel == transitionLabel;
	}

	/// <summary>
	/// SetActive is called only when activeSelf differs from the wanted state. The object can still
	/// be inactive in the hierarchy if a parent is inactive.
	/// </summary>
	public static void Activate(GameObject go){
		if (go.activeSelf == false)
			go.SetActive (true);
	}
	/// <summary>
	/// Same as the GameObject overload, applied to the component's GameObject.
	/// </summary>
	public static void Activate(Component component){
		if (component.gameObject.activeSelf == false)
			component.gameObject.SetActive (true);
	}
	/// <summary>
	/// Mirror of Activate: SetActive(false) is called only when activeSelf is true.
	/// </summary>
	public static void Deactivate(GameObject go){
		if (go.activeSelf == true)
			go.SetActive (false);
	}
	public static void Deactivate(Component component){
		if (component.gameObject.activeSelf == true)
			component.gameObject.SetActive (false);
	}

	/// <summary>
	/// Returns false for a null blocker or one with blockParentPops off. Otherwise the answer comes
	/// from blocker.IsParent, given the transform of the most recent Pop or Unpop call, which is
	/// null before the first call.
	/// </summary>
	public static bool IsBlocked(PopperBlocker blocker){
		if (blocker == null)
			return false;
		if (blocker.blockParentPops == false)
			return false;
		return blocker.IsParent(activeTransform);
	}
	#region Basic CanvasGroup Pop type
	/// <summary>
	/// A null context returns before the shared state changes. The transform and label are written
	/// before any poppable runs, so an IsBlocked or IsTransitionLabelActive check made from inside
	/// p.Pop() sees this call's context.
	/// </summary>
	public static void Pop(GameObject context, string transitionLabel = "") {
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.Pop(" + context.name + ", " + transitionLabel + ")");

		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;

		// The search includes components on context itself. Without includeInactive it skips
		// inactive objects, so poppables under an inactive child get no call.
		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();

		foreach (var p in poppablesInChildren)
			p.Pop();
	}

	/// <summary>
	/// Runs PopEnd and then PopStart on the same context, so each poppable gets PopEnd first and is
	/// left in its start phase. The shared state ends as this context and label. A null context
	/// makes both calls return at once.
	/// </summary>
	public static void PopStartForced(GameObject context, string transitionLabel = "") {
		PopEnd(context, transitionLabel);
		PopStart(context, transitionLabel);
	}	

	/// <summary>
	/// Same flow as Pop, but sends PopStart to each poppable found under context.
	/// </summary>
	public static void PopStart(GameObject context, string transitionLabel = "") {
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.PopStart(" + context.name + ", " + transitionLabel + ")");

		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;

		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();

		foreach (var p in poppablesInChildren)
			p.PopStart();
	}

	/// <summary>
	/// The reverse of PopStartForced: each poppable gets PopStart and then PopEnd, so it is left in
	/// its end phase.
	/// </summary>
	public static void PopEndForced(GameObject context, string transitionLabel = "") {
		PopStart(context, transitionLabel);
		PopEnd(context, transitionLabel);
	}

	/// <summary>
	/// Same flow as Pop, but sends PopEnd to each poppable found under context.
	/// </summary>
	public static void PopEnd(GameObject context, string transitionLabel = "") {
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.PopEnd(" + context.name + ", " + transitionLabel + ")");

		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;

		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();

		foreach (var p in poppablesInChildren)
			p.PopEnd();
	}


	//Unpop
	public static void Unpop(GameObject context, string transitionLabel = "") {
		// Unpop, UnpopStart and UnpopEnd follow Pop's flow: a null check, the shared state
		// written, then one call per poppable found under context.
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.Unpop(" + context.name + ", " + transitionLabel + ")");
		
		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;
		
		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();
		
		foreach (var p in poppablesInChildren)
			p.Unpop();
	}
		
	/// <summary>
	/// Sends UnpopStart to each poppable under context, after the same null check and state write.
	/// </summary>
	public static void UnpopStart(GameObject context, string transitionLabel = "") {
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.UnpopStart(" + context.name + ", " + transitionLabel + ")");
		
		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;
		
		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();
		
		foreach (var p in poppablesInChildren)
			p.UnpopStart();
	}
		
	public static void UnpopEnd(GameObject context, string transitionLabel = "") {
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.UnpopEnd(" + context.name + ", " + transitionLabel + ")");
		
		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;
		
		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();
		
		foreach (var p in poppablesInChildren)
			p.UnpopEnd();
	}
	#endregion

	#region Generic Version of above
	public static void Pop(Component context, string transitionLabel = "") {
		// These overloads repeat the GameObject ones step for step, but take context.transform and
		// start the child search from the component. Unity's == treats a destroyed component as
		// null, so it also returns early.
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.Pop(" + context.name + ", " + transitionLabel + ")");

		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;

		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();

		foreach (var p in poppablesInChildren)
			p.Pop();
	}

	/// <summary>
	/// Calls the Component overloads of PopEnd and then PopStart, with the same order and outcome
	/// as the GameObject form.
	/// </summary>
	public static void PopStartForced(Component context, string transitionLabel = "") {
		PopEnd(context, transitionLabel);
		PopStart(context, transitionLabel);
	}	

	public static void PopStart(Component context, string transitionLabel = "") {
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.PopStart(" + context.name + ", " + transitionLabel + ")");

		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;

		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();

		foreach (var p in poppablesInChildren)
			p.PopStart();
	}
		
		/// <summary>
		/// Calls PopStart and then PopEnd, leaving each poppable in its end phase.
		/// </summary>
		public static void PopEndForced(Component context, string transitionLabel = "") {
			PopStart(context, transitionLabel);
			PopEnd(context, transitionLabel);
		}
	
		public static void PopEnd(Component context, string transitionLabel = "") {
			if (context == null)
				return;
			if(isDebug)
				Debug.Log("Transition.PopEnd(" + context.name + ", " + transitionLabel + ")");
	
			activeTransform = context.transform;
			activeTransitionLabel = transitionLabel;
	
			IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();
	
			foreach (var p in poppablesInChildren)
				p.PopEnd();
		}

	/// <summary>
	/// Component form of Unpop; the shared state is written before the poppables are called.
	/// </summary>
	public static void Unpop(Component context, string transitionLabel = "") {
		if (context == null)
			return;
		if(isDebug)
			Debug.Log("Transition.Unpop(" + context.name + ", " + transitionLabel + ")");
		
		activeTransform = context.transform;
		activeTransitionLabel = transitionLabel;
		
		IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();
		
		foreach (var p in poppablesInChildren)
			p.Unpop();
	}
		
		public static void UnpopStart(Component context, string transitionLabel = "") {
			if (context == null)
				return;
			if(isDebug)
				Debug.Log("Transition.UnpopStart(" + context.name + ", " + transitionLabel + ")");
			
			activeTransform = context.transform;
			activeTransitionLabel = transitionLabel;
			
			IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();
			
			foreach (var p in poppablesInChildren)
				p.UnpopStart();
		}
		
		public static void UnpopEnd(Component context, string transitionLabel = "") {
			if (context == null)
				return;
			if(isDebug)
				Debug.Log("Transition.UnpopEnd(" + context.name + ", " + transitionLabel + ")");
			
			activeTransform = context.transform;
			activeTransitionLabel = transitionLabel;
			
			IPoppable[] poppablesInChildren = context.GetComponentsInChildren<IPoppable>();
			
			foreach (var p in poppablesInChildren)
				p.UnpopEnd();
		}
	#endregion


	#region For Use With Builds
	/// <summary>
	/// Stops the coroutine on I, where every Animate call starts its coroutine, so pass the handle
	/// that Animate returned.
	/// </summary>
	public static void Stop(Coroutine coroutine) {
		I.StopCoroutine (coroutine);
	}

	/// <summary>
	/// The curve is used as given, not copied; the AnimationType overloads pass a copy instead. The
	/// coroutine runs up to its first yield before this returns, so the setter has already received
	/// its first value.
	/// </summary>
	public static Coroutine Animate(float min, float max, AnimationCurve curve, float duration, Action<float> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, curve, duration, valueSetter));
	}

	/// <summary>
	/// Looks up a copy of the named preset curve, then animates with it exactly like the curve
	/// overload.
	/// </summary>
	public static Coroutine Animate(float min, float max, AnimationType animationType, float duration, Action<float> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, GetAnimationCurveCopy(animationType), duration, valueSetter));
	}
	
	/// <summary>
	/// The setter gets min plus diff times the curve value. With min 10, max 20 and a curve value
	/// of 0.25, it gets 12.5. A duration of zero or less skips the loop and sets only the curve(1)
	/// value.
	/// </summary>
	private IEnumerator AnimateCoroutine(float min, float max, AnimationCurve curve, float duration, Action<float> valueSetter) {
		float diff = max - min;

		if (duration > 0) {
			var percent = 0f;
			// The rate in percent per second: for duration 0.5 it is 2,
			// so at 60 frames a second percent grows by about 0.033 a frame and the tween takes
			// about 30 frames.
			float percentPerSecond = 1f / duration;

			// The start value is pushed before the first frame's wait, so the target jumps to
			// curve(0) at once.
			valueSetter(min + diff * curve.Evaluate(0f));

			// On the last step percent can pass 1, for example 0.98 + 0.033 = 1.013. Evaluate then
			// answers according to the curve's post wrap mode.
			while (percent < 1f) {
				yield return null;
				percent += Time.deltaTime * percentPerSecond;
				valueSetter(min + diff * curve.Evaluate(percent));
			}	
		}
		// Runs after the loop, or in place of it, unless the coroutine is stopped first, so the
		// last value set is the curve(1) value. When percent lands exactly on 1, the setter gets
		// that value twice.
		valueSetter(min + diff * curve.Evaluate(1f));
	}
	
	public static Coroutine Animate(int min, int max, AnimationCurve curve, float duration, Action<int> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, curve, duration, valueSetter));
	}
			
	public static Coroutine Animate(int min, int max, AnimationType animationType, float duration, Action<int> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, GetAnimationCurveCopy(animationType), duration, valueSetter));
	}
	
	/// <summary>
	/// diff times the curve value is a float, rounded by RoundInt before it is added to min, so a
	/// short range moves in whole steps. diff itself is an int subtraction done before the curve
	/// applies.
	/// </summary>
	private IEnumerator AnimateCoroutine(int min, int max, AnimationCurve curve, float duration, Action<int> valueSetter) {
		int diff = max - min;

		if (duration > 0) {
			var percent = 0f;
			float percentPerSecond = 1f / duration;
			
			valueSetter(min + (diff * curve.Evaluate(0f)).RoundInt());
			
			while (percent < 1f) {
				yield return null;
				percent += Time.deltaTime * percentPerSecond;
				valueSetter(min + (diff * curve.Evaluate(percent)).RoundInt() );
			}	
		}
		valueSetter(min + (diff * curve.Evaluate(1f)).RoundInt());
	}
		
	public static Coroutine Animate(Vector2 min, Vector2 max, AnimationCurve curve, float duration, Action<Vector2> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, curve, duration, valueSetter));
	}
			
	public static Coroutine Animate(Vector2 min, Vector2 max, AnimationType animationType, float duration, Action<Vector2> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, GetAnimationCurveCopy(animationType), duration, valueSetter));
	}
	
	/// <summary>
	/// Both components move by the same curve value. With min (0,0), max (4,2) and a value of 0.5,
	/// the setter gets (2,1).
	/// </summary>
	private IEnumerator AnimateCoroutine(Vector2 min, Vector2 max, AnimationCurve curve, float duration, Action<Vector2> valueSetter) {
		Vector2 diff = max - min;

		if (duration > 0) {
			var percent = 0f;
			float percentPerSecond = 1f / duration;
			
			valueSetter(min + (diff * curve.Evaluate(0f)));
			
			while (percent < 1f) {
				yield return null;
				percent += Time.deltaTime * percentPerSecond;
				valueSetter(min + (diff * curve.Evaluate(percent)));
			}	
		}
		valueSetter(min + (diff * curve.Evaluate(1f)));
	}
		
	public static Coroutine Animate(Vector3 min, Vector3 max, AnimationCurve curve, float duration, Action<Vector3> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, curve, duration, valueSetter));
	}
			
	public static Coroutine Animate(Vector3 min, Vector3 max, AnimationType animationType, float duration, Action<Vector3> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, GetAnimationCurveCopy(animationType), duration, valueSetter));
	}
	
	/// <summary>
	/// Same steps as the Vector2 version, applied to three components.
	/// </summary>
	private IEnumerator AnimateCoroutine(Vector3 min, Vector3 max, AnimationCurve curve, float duration, Action<Vector3> valueSetter) {
		Vector3 diff = max - min;

		if (duration > 0) {
			var percent = 0f;
			float percentPerSecond = 1f / duration;
			
			valueSetter(min + (diff * curve.Evaluate(0f)));
			
			while (percent < 1f) {
				yield return null;
				percent += Time.deltaTime * percentPerSecond;
				valueSetter(min + (diff * curve.Evaluate(percent)));
			}	
		}
		valueSetter(min + (diff * curve.Evaluate(1f)));
	}
	
	public static Coroutine Animate(double min, double max, AnimationCurve curve, float duration, Action<double> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, curve, duration, valueSetter));
	}
			
	public static Coroutine Animate(double min, double max, AnimationType animationType, float duration, Action<double> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, GetAnimationCurveCopy(animationType), duration, valueSetter));
	}
	
	/// <summary>
	/// diff is kept as a double, but percent and the curve value are floats, so each step carries
	/// only float precision in its fraction.
	/// </summary>
	private IEnumerator AnimateCoroutine(double min, double max, AnimationCurve curve, float duration, Action<double> valueSetter) {
		double diff = max - min;

		if (duration > 0) {
			var percent = 0f;
			float percentPerSecond = 1f / duration;
			
			valueSetter(min + (diff * curve.Evaluate(0f)));
			
			while (percent < 1f) {
				yield return null;
				percent += Time.deltaTime * percentPerSecond;
				valueSetter(min + (diff * curve.Evaluate(percent)));
			}	
		}
		valueSetter(min + (diff * curve.Evaluate(1f)));
	}
	
	public static Coroutine Animate(Color min, Color max, AnimationCurve curve, float duration, Action<Color> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, curve, duration, valueSetter));
	}
			
	public static Coroutine Animate(Color min, Color max, AnimationType animationType, float duration, Action<Color> valueSetter) {
		return I.StartCoroutine(I.AnimateCoroutine(min, max, GetAnimationCurveCopy(animationType), duration, valueSetter));
	}
	
	/// <summary>
	/// Color subtraction and scaling act on r, g, b and a alike, so alpha moves with the color.
	/// From clear black to white, a curve value of 0.5 gives (0.5, 0.5, 0.5, 0.5).
	/// </summary>
	private IEnumerator AnimateCoroutine(Color min, Color max, AnimationCurve curve, float duration, Action<Color> valueSetter) {
		Color diff = max - min;
		
		if (duration > 0) {
			var percent = 0f;
			float percentPerSecond = 1f / duration;
			
			valueSetter(min + (diff * curve.Evaluate(0f)));
			
			while (percent < 1f) {
				yield return null;
				percent += Time.deltaTime * percentPerSecond;
				valueSetter(min + (diff * curve.Evaluate(percent)));
			}	
		}
		valueSetter(min + (diff * curve.Evaluate(1f)));
	}
	#endregion
}


/// <summary>
/// Holds one curve and an active range for blending between two states. The Nothing fields carry
/// Buttons attributes whose strings match the Set method names and Print below.
/// </summary>
[System.Serializable]
public class TransitionSettings {
	public bool enabled = true;

	[Height(80f)]
	public AnimationCurve transition;

	[Header("Presets")]
	[Buttons("In", "SetIn", "out", "SetOut", "In & Out", "SetInOut") ]
	public Nothing normal;
	[Buttons("In", "SetInModerate", "out", "SetOutModerate", "In & Out", "SetInOutModerate") ]
	public Nothing moderate;
	[Buttons("In", "SetInStrong", "out", "SetOutStrong", "In & Out", "SetInOutStrong") ]
	public Nothing strong;
	[Buttons("In", "SetInBouncy", "out", "SetOutBouncy", "In & Out", "SetInOutBouncy") ]
	public Nothing bouncy;
	[Buttons("In", "SetInBouncyStrong", "out", "SetOutBouncyStrong", "In & Out", "SetInOutBouncyStrong") ]
	public Nothing bouncyStrong;


	/// <summary>
	/// Both Evaluate methods pass the percent through ClampedPercentage on this range before the
	/// curve reads it; it starts as 0 to 1.
	/// </summary>
	[MinMax(0,1)]
	public MinMaxF active = new MinMaxF(0, 1);

	/// <summary>
	/// Exactly 0 and exactly 1 return the given states without reading transition or active.
	/// Otherwise the curve value blends the two linearly: with state0 (0,0,0), state1 (4,8,0) and a
	/// curve value of 0.25, the result is (1,2,0). The curve value is not clamped, so a curve above
	/// 1 carries the result past state1.
	/// </summary>
	public Vector3 Evaluate(Vector3 state0, Vector3 state1, float percent) {
		if (percent == 0)
			return state0;
		if (percent == 1)
			return state1;
		percent = transition.Evaluate(active.ClampedPercentage(percent));
		return state0 * (1f - percent) + state1 * (percent);
	}

	/// <summary>
	/// Same endpoint shortcuts as the Vector3 form; in between, the curve value is passed to
	/// GTMath.Lerp.
	/// </summary>
	public Quaternion Evaluate(Quaternion state0, Quaternion state1, float percent) {
		if (percent == 0)
			return state0;
		if (percent == 1)
			return state1;
		percent = transition.Evaluate(active.ClampedPercentage(percent));
		return GTMath.Lerp(state0, state1, percent);
	}

	[Buttons("Print curve", "Print") ]
	public Nothing print;
	/// <summary>
	/// Logs each keyframe of transition with its index, time, value and both tangents. It reads
	/// transition.keys, so transition must be set.
	/// </summary>
	public void Print() {
		int index = 0;
		foreach (var kf in transition.keys) {
			Debug.Log("kf(" + index + "); t = " + kf.time + "; v = " + kf.value + "; it =" + kf.inTangent + "; ot = " + kf.outTangent);
			index++;
		}
	}

	/// <summary>
	/// Each Set method creates transition when the field is null and then reshapes it with the
	/// matching extension method.
	/// </summary>
	public void SetOut() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseOut();
	}public void SetOutModerate() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseOutModerate();
	}public void SetOutStrong() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseOutStrong();
	}public void SetOutBouncy() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseOutBouncy();
	}public void SetOutBouncyStrong() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseOutStrongBouncy();
	}



	/// <summary>
	/// The In presets follow the same create-then-reshape pattern as the Out presets.
	/// </summary>
	public void SetIn() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseIn();
	}public void SetInModerate() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInModerate();
	}public void SetInStrong() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInStrong();
	}public void SetInBouncy() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInBouncy();
	}public void SetInBouncyStrong() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInStrongBouncy();
	}



	/// <summary>
	/// The In &amp; Out presets use the same pattern, with the ease-in-out extension methods.
	/// </summary>
	public void SetInOut() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInOut();
	}public void SetInOutModerate() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInOutModerate();
	}public void SetInOutStrong() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInOutStrong();
	}public void SetInOutBouncy() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInOutBouncy();
	}public void SetInOutBouncyStrong() {
		if (transition == null)
			transition = new AnimationCurve();
		transition.setEaseInOutStrongBouncy();
	}
}

/// <summary>
/// Recolors one component on gameObject. Setup must run before Apply so that gameObject is set.
/// </summary>
[System.Serializable]
public class ColorTransition {
	public enum Property {
		Text_Color,
		Sprite_Color
	}

	[HideInInspector]
	public string name;
	[HideInInspector]
	public GameObject gameObject;
	public Property property;
	public Gradient gradient;
	public AnimationCurve curve;
	
	/// <summary>
	/// time goes through curve first, and the result is clamped to 0..1 before the gradient lookup,
	/// so a curve value of 1.2 reads the gradient's end color. Only the component chosen by
	/// property is written, and if gameObject lacks it, nothing changes.
	/// </summary>
	public void Apply(float time) {
		time = curve.Evaluate(time);
		Color color = gradient.Evaluate(Mathf.Clamp01(time));
		switch (property) 
		{
		case Property.Text_Color:
			Text text = gameObject.GetComponent<Text>();
			if (text != null)
				text.color = color;
			break;
		case Property.Sprite_Color:
			SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
			if (renderer != null)
				renderer.color = color;
			break;
		}
	}

	/// <summary>
	/// name takes the enum name of property as it is at this call, such as Text_Color.
	/// </summary>
	public void Setup(GameObject go) {
		name = property.ToString();
		gameObject = go;
	}
}
