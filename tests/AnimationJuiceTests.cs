/*
 * Exercises the tween toolkit, transitions, poppers, loopers, switches, curve presets and juice
 * effects on small object trees built under World.Root, driven frame by frame with World.Frames.
 * Checks read back the values that the components write. Most objects are created inactive, given
 * their components and settings, and only then activated, so the components start from the
 * configured values. Tests share one World, and JuiceScene holds effect definitions reused by
 * every juice test. Assertions check ranges partway through a duration and exact values once
 * enough frames have passed for it to run out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The animation toolkit and the juice effects, on objects built here as a scene would hold them.</summary>
public class AnimationJuiceTests
{
	/// <summary>
	/// Builds a UI-style object with a RectTransform under the shared World.Root; pass active false
	/// to add and configure components before they are enabled.
	/// </summary>
	static GameObject NewObject(string name, bool active = true)
	{
		var o = new GameObject(name, typeof(RectTransform));
		o.SetActive(active);
		o.transform.SetParent(World.Root.transform);
		return o;
	}

	/// <summary>
	/// Adds a tween of type T and sets its trigger type, start and end values and duration. The
	/// constraint ties V to the tween, so a float goes with an alpha tween and a Vector2 with an
	/// anchored-position tween.
	/// </summary>
	static T Tween<T, V>(GameObject o, AnimationType type, V start, V end, float duration = 0.5f) where T : GTAnimateBase<V>
	{
		var a = o.AddComponent<T>();
		a.animationType = type;
		a.startValue = start;
		a.endValue = end;
		a.duration = duration;
		return a;
	}

	[Fact]
	public void TransitionInMovesAPanelFromStartToEndOverFramesAndCallsBackOnce()
	{
		// Stays inactive until both tweens are added, so they are configured before
		// SetActive(true) enables them.
		var panel = NewObject("Panel", false);
		var group = panel.AddComponent<CanvasGroup>();
		Tween<GTAnimateCanvasGroupAlpha, float>(panel, AnimationType.TransitionIn, 0f, 1f);
		Tween<GTAnimateAnchoredPosition, Vector2>(panel, AnimationType.TransitionIn, new Vector2(0, -100), Vector2.zero);
		panel.SetActive(true);

		int calls = 0;
		// Plays both TransitionIn tweens as one request; its listener must fire once, only after
		// both have ended.
		panel.PlayTransitionIn().AddOnFullyCompletedListener(() => calls++);
		World.Frames(1);
		// After one frame the fade still shows its start value of 0.
		Assert.Equal(0f, group.alpha);
		World.Frames(7);
		// Partway through, the alpha and the y position (moving from -100 toward 0) both sit near
		// the middle, and the request has not completed.
		Assert.InRange(group.alpha, 0.3f, 0.7f);
		Assert.InRange(((RectTransform)panel.transform).anchoredPosition.y, -70f, -30f);
		Assert.Equal(0, calls);
		World.Frames(15);
		// Once the 0.5 s has run out, both values sit exactly on their ends and the listener has
		// fired once.
		Assert.Equal(1f, group.alpha);
		Assert.Equal(Vector2.zero, ((RectTransform)panel.transform).anchoredPosition);
		Assert.Equal(1, calls);

		// Two requests in one frame: one is served, the other dismissed, and both complete.
		int first = 0, second = 0;
		panel.PlayTransitionIn().AddOnFullyCompletedListener(() => first++);
		panel.PlayTransitionIn().AddOnFullyCompletedListener(() => second++);
		World.Frames(20);
		Assert.Equal((1, 1), (first, second));

		// Counted commands: a second play is counted, and a stop is served once as many stops as plays came.
		var tweens = panel.GetComponents<GTAnimateManaged>();
		// Puts every tween on the panel in counting mode: repeated same commands are tallied, and
		// a different command takes effect only once it has arrived as often.
		foreach (var tween in tweens) tween.advancedSettings.commandReading = AdvancedAnimationSettings.CommandReading.CountSameCommandCallsAndContinueOnlyWhenNewValidCommandsMatchCount;
		panel.PlayTransitionIn();
		World.Frames(1);
		panel.PlayTransitionIn();
		World.Frames(1);
		panel.StopTransitionIn();
		World.Frames(1);
		// After one stop against two counted plays the tween still plays; the second stop brings
		// it to Stopped.
		Assert.Equal(AnimationState.Playing, tweens[0].State);
		panel.StopTransitionIn();
		World.Frames(1);
		Assert.Equal(AnimationState.Stopped, tweens[0].State);
	}

	[Fact]
	public void RequestsReachOnlyMatchingTypesAndCategoriesAndToggleObjectsNoneTakes()
	{
		// A category made in code; only the Any-type scale tween is tagged with it.
		var category = ScriptableObject.CreateInstance<GTAnimationCategoryDefinition>();
		var o = NewObject("Filtered", false);
		var image = o.AddComponent<Image>();
		var text = o.AddComponent<TMPro.TextMeshProUGUI>();
		var inTween = Tween<GTAnimateImageAlpha, float>(o, AnimationType.TransitionIn, 0f, 1f, 0.1f);
		var outTween = Tween<GTAnimateTMPColor, Color>(o, AnimationType.TransitionOut, Color.white, Color.red, 0.1f);
		var categorised = Tween<GTAnimateScale, Vector3>(o, AnimationType.Any, Vector3.one, Vector3.one * 2, 0.1f);
		categorised.animationCategory = category;
		o.SetActive(true);

		// A TransitionOut request for the category reaches only the tagged scale tween, even
		// though the colour tween is of type TransitionOut. The untagged tweens stay in
		// NotInAnyState, and the scale reaches 2 within its 0.1 s.
		o.PlayTransitionOut(category);
		World.Frames(6);
		Assert.Equal(AnimationState.NotInAnyState, inTween.State);
		Assert.Equal(AnimationState.NotInAnyState, outTween.State);
		Assert.Equal(Vector3.one * 2, o.transform.localScale);

		// End jumps to the end value, Anticipate to the start, Stop rests a transition-in at its end.
		o.EndTransitionOut();
		World.Frames(1);
		// EndTransitionOut puts the TMP colour on its end value, red, without playing through.
		Assert.Equal(Color.red, text.color);
		o.AnticipateTransitionIn();
		World.Frames(1);
		// Anticipate sets the image alpha to the transition-in start, 0.
		Assert.Equal(0f, image.color.a);
		o.StopTransitionIn();
		World.Frames(1);
		// The alpha goes from the anticipated 0 straight to 1.
		Assert.Equal(1f, image.color.a);
		Assert.Equal(AnimationState.Stopped, inTween.State);

		// Stopped while it plays, a transition-in rests at its end, not at the value it showed last.
		o.PlayTransitionIn();
		World.Frames(2);
		// Two frames into the 0.1 s fade, the alpha lies between its ends.
		Assert.InRange(image.color.a, 0.1f, 0.9f);
		o.StopTransitionIn();
		World.Frames(1);
		Assert.Equal(1f, image.color.a);

		// Nothing takes a transition: the object is shown or hidden, and the request completes at once.
		var plain = NewObject("Plain", false);
		int completed = 0;
		// The plain object has no tweens. The request is served during the call, so activeSelf and
		// the completion count are checked without advancing a frame.
		plain.PlayTransitionIn().AddOnFullyCompletedListener(() => completed++);
		Assert.True(plain.activeSelf);
		plain.PlayTransitionOut().AddOnFullyCompletedListener(() => completed++);
		Assert.False(plain.activeSelf);
		// Both requests completed synchronously, one count each.
		Assert.Equal(2, completed);
	}

	[Fact]
	public void TweensDelayRepeatAndFireTriggersOnceAtTheirPercent()
	{
		// The padding tween waits 0.2 s and then plays 0.2 s twice (repeat 1), 0.6 s in all. The
		// trigger component runs 0.3 s and fires halfway through.
		var o = NewObject("Timed", false);
		var layout = o.AddComponent<VerticalLayoutGroup>();
		var padding = Tween<GTAnimateLayoutPadding, Vector4>(o, AnimationType.RegularAnimation, Vector4.zero, new Vector4(10, 20, 30, 40), 0.2f);
		padding.delay = 0.2f;
		padding.repeat = 1;
		var triggers = o.AddComponent<GTAnimateTriggers>();
		triggers.duration = 0.3f;
		// Every list of the trigger and its event are given empty instances; only the onTrigger
		// listener is counted here.
		var trigger = new AnimationTriggerEvent { atAnimationPercent = 0.5f, onTrigger = new SimpleEvent(), specificAnimationsToTrigger = new List<GTAnimateRoot>(),
			triggerObjectsAndTheirChildren = new List<GameObject>(), triggerComponentsOnTheseObjects = new List<GameObject>() };
		int fired = 0, started = 0, ended = 0;
		trigger.onTrigger.AddListener(() => fired++);
		triggers.triggers.Add(trigger);
		triggers.onAnimationStart.AddListener(() => started++);
		o.SetActive(true);
		padding.onAnimationEnd.AddListener(() => ended++);
		triggers.onAnimationEnd.AddListener(() => ended++);

		int done = 0;
		// Starts the object's regular animations as one request; done counts that request's
		// completion.
		o.PlayAnimations().AddOnFullyCompletedListener(() => done++);
		World.Frames(5);
		Assert.Equal(0, layout.padding.left); // still in its delay
		Assert.Equal(1, started);
		World.Frames(4);
		Assert.Equal(1, fired);
		World.Frames(6);
		// After 15 frames the trigger has fired, but the padding tween, with its delay and second
		// run, is not over.
		Assert.Equal(0, done); // the tween plays twice (repeat 1)
		World.Frames(10);
		// The four sides end on the end vector, taken as left, top, right and bottom.
		Assert.Equal(new[] { 10, 20, 30, 40 }, new[] { layout.padding.left, layout.padding.top, layout.padding.right, layout.padding.bottom });
		// The trigger fired once, even though frames kept passing its percent.
		Assert.Equal(1, fired);
		Assert.Equal(1, done);
		Assert.Equal(2, ended); // the tween and the triggers end once each
		// The trigger component rests at its end rather than going back to a neutral state.
		Assert.Equal(AnimationState.PausedAtEnd, triggers.State);

		// A loop plays on, whatever its repeat count.
		padding.loop = true;
		// Played again with loop set, the tween still plays 30 frames later, well past its delay
		// and both runs.
		padding.PlayAnimation();
		World.Frames(30);
		Assert.Equal(AnimationState.Playing, padding.State);
		// Stopped so the looping tween does not keep running in the shared world.
		padding.StopAnimation();
		World.Frames(1);
	}

	[Fact]
	public void PoppersPopAndUnpopLoopersPlayAndTransitionTweensFollowTheirCurve()
	{
		// The popper grows the scale from 0 to 1 going forward and shrinks it from 1 to 0 in
		// reverse, each over 0.2 s on a linear curve.
		var o = NewObject("Popper", false);
		var popper = o.AddComponent<ScalePopper2>();
		popper.fwScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
		popper.rvScaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
		popper.fwStart = 0; popper.fwEnd = 1; popper.fwDuration = 0.2f;
		popper.rvStart = 1; popper.rvEnd = 0; popper.rvDuration = 0.2f;
		var blocked = NewObject("Blocked child");
		blocked.transform.SetParent(o.transform);
		// The child's blocker keeps pops and unpops sent to the parent from reaching the child's
		// PopperHelper.
		blocked.AddComponent<PopperBlocker>().blockParentPops = true;
		var blockedPopper = blocked.AddComponent<PopperHelper>();
		o.SetActive(true);

		// A direct pop, before any Transition call, with the popper's default label.
		popper.Pop();
		World.Frames(10);
		Assert.Equal(Transition.TransitionState.Popped, popper.state);
		// The forward pop ends on scale 1 in every axis.
		Assert.Equal(Vector3.one, o.transform.localScale);

		Transition.Unpop(o);
		World.Frames(3);
		// Three frames into the 0.2 s reverse, the scale is between its ends.
		Assert.InRange(o.transform.localScale.x, 0.1f, 0.9f);
		World.Frames(5);
		Assert.Equal(Vector3.zero, o.transform.localScale);
		Assert.Equal(Transition.TransitionState.Unpopped, popper.state);
		// The parent's unpop never touched the blocked child's popper, so it is still in None.
		Assert.Equal(Transition.TransitionState.None, blockedPopper.state);
		Transition.Pop(o, "another label");
		// A pop under a label the popper was not given leaves it unpopped, checked in the same
		// call.
		Assert.Equal(Transition.TransitionState.Unpopped, popper.state);
		Transition.Pop(blocked);
		// Sent to the blocked object itself, the pop reaches its popper at once.
		Assert.Equal(Transition.TransitionState.Popped, blockedPopper.state);
		Transition.Pop(o);
		World.Frames(10);
		Assert.Equal(Vector3.one, o.transform.localScale);

		// Skip-first with on-enable alone: the first activation pops nothing, the next one pops.
		var skipping = NewObject("Skipping popper", false).AddComponent<MovementPopper2>();
		skipping.fwCurve = AnimationCurve.Linear(0, 0, 1, 1);
		// A move from position one to two over 0.1 s that pops on enable but skips the first time.
		skipping.fwStart = Vector3.one; skipping.fwEnd = Vector3.one * 2; skipping.fwDuration = 0.1f;
		skipping.onEnable = skipping.skipFirst = true;
		skipping.gameObject.SetActive(true);
		World.Frames(5);
		// The first activation is skipped, so the position stays at the origin.
		Assert.Equal(Vector3.zero, skipping.transform.localPosition);
		skipping.gameObject.SetActive(false);
		skipping.gameObject.SetActive(true);
		World.Frames(5);
		// The second activation pops and ends on the forward end position.
		Assert.Equal(Vector3.one * 2, skipping.transform.localPosition);

		var looper = NewObject("Looper").AddComponent<ScaleLooper>();
		looper.scaleStart = Vector3.one;
		looper.scaleEnd = Vector3.one * 3;
		looper.scaleCurve = AnimationCurve.Linear(0, 0, 1, 1);
		// Speed 2, with the scale looping from 1 to 3 on a linear curve.
		looper.speed = 2;
		looper.Play(true);
		World.Frames(22);
		Assert.True(looper.IsPlaying());
		// After 22 frames the loop still plays and the scale is inside its 1..3 span, near the
		// middle.
		Assert.InRange(looper.transform.localScale.x, 1.5f, 2.5f);
		looper.Stop();
		World.Frames(10);
		Assert.False(looper.IsPlaying());
		// Stopping ends the loop within 10 frames and puts the scale back on its start, 1.
		Assert.Equal(Vector3.one, looper.transform.localScale);

		// A looped move told to start where its element now stands returns there when disabled.
		var moved = NewObject("Moved");
		moved.transform.SetParent(NewObject("Moved parent").transform);
		var looped = moved.AddComponent<GTAnimateLooped>();
		looped.usePosition = true;
		looped.positionCurve = AnimationCurve.Linear(0, 0, 1, 1);
		var rect = (RectTransform)moved.transform;
		// Anchors at zero, so anchoredPosition is measured from the parent's lower-left corner.
		rect.anchorMin = rect.anchorMax = Vector2.zero;
		rect.anchoredPosition = new Vector2(5, 5);
		// Takes the current anchored position (5,5) as the start of the looped move.
		looped.ResetStartPosition();
		World.Frames(3);
		looped.enabled = false;
		// Disabling after three frames of looping puts the element back at (5,5).
		Assert.Equal(new Vector2(5, 5), rect.anchoredPosition);

		float value = -1;
		// Animate calls the setter with the start value during the call, then eases toward 20 over
		// 0.3 s.
		Transition.Animate(10f, 20f, Transition.AnimationType.EaseOut, 0.3f, v => value = v);
		// 10 is seen before any frame has passed.
		Assert.Equal(10f, value);
		World.Frames(5);
		Assert.InRange(value, 16f, 19.5f); // past the linear 15.6: the ease-out starts fast
		World.Frames(6);
		// After 11 frames the animation has ended exactly on 20.
		Assert.Equal(20f, value);

		// A smooth scroll follows its curve and ends on its target.
		var scroll = NewObject("Scroll").AddComponent<ScrollRect>();
		var smooth = scroll.gameObject.AddComponent<GTScrollRectExtension>();
		// Both axes move over 0.25 s: horizontal from its default 0 to 1, vertical from its
		// default 1 to 0.
		smooth.SetHorizontalTarget(1f, 0.25f, AnimationCurve.Linear(0, 0, 1, 1));
		smooth.SetVerticalTarget(0f, 0.25f, AnimationCurve.Linear(0, 0, 1, 1));
		World.Frames(4);
		// Four frames in, the horizontal position is mid-way.
		Assert.InRange(scroll.horizontalNormalizedPosition, 0.3f, 0.7f);
		World.Frames(6);
		Assert.Equal(new[] { 1f, 0f }, new[] { scroll.horizontalNormalizedPosition, scroll.verticalNormalizedPosition });
	}

	[Fact]
	public void SwitchesReachEachChildSwitchOnceAndAFollowerWithoutParentFollows()
	{
		// Builds a switch whose two dummy states are its own object and whose three transition
		// settings are fresh. Reflection gives every public event field a new UnityEvent, so
		// listeners can be added to any of them.
		SwitchScript NewSwitch(GameObject o)
		{
			var s = o.AddComponent<SwitchScript>();
			s.dummyState0 = s.dummyState1 = o;
			s.positionTransition = new SwitchTransitionSettings();
			s.rotationTransition = new SwitchTransitionSettings();
			s.scaleTransition = new SwitchTransitionSettings();
			s.events = new SwitchScript.TransitionEvents();
			foreach (var field in typeof(SwitchScript.TransitionEvents).GetFields()) field.SetValue(s.events, new UnityEngine.Events.UnityEvent());
			return s;
		}
		var parent = NewSwitch(NewObject("Switch"));
		// The parent passes its transitions on to child switches.
		parent.propagateToChildren = true;
		var childObject = NewObject("Child switch");
		childObject.transform.SetParent(parent.transform);
		var child = NewSwitch(childObject);
		// With activeState0 false, the child object is inactive while the child switch is at state
		// 0.
		child.activeState0 = false;
		int starts = 0;
		parent.events.onTransitionStart.AddListener(() => starts++);
		parent.TransitionForward();
		// One forward transition raises the parent's start event once.
		Assert.Equal(1, starts);
		// The child, made inactive at its state 0, is switched forward with its parent again.
		parent.TransitionBackward();
		Assert.False(childObject.activeSelf);
		parent.TransitionForward();
		// The second forward reaches the child again, reactivating it and leaving it forward.
		Assert.True(childObject.activeSelf && child.IsForward());

		var target = NewObject("Target");
		target.transform.position = new Vector3(3, 4, 0);
		// The follower is not parented under World.Root.
		var follower = new GameObject("Follower").AddComponent<Follow>();
		follower.offset = Vector3.right;
		follower.toFollow = target.transform;
		World.Frames(1);
		// One frame later the follower sits at the target's (3,4,0) plus its offset (1,0,0).
		Assert.Equal(new Vector3(4, 4, 0), follower.transform.position);
		// Destroyed so the follower does not outlive the test.
		Object.Destroy(follower.gameObject);
	}

	[Fact]
	public void CurvePresetsShapeCurvesAndCopiesStayApart()
	{
		var curve = new AnimationCurve();
		// setEaseOutModerate reshapes the curve, which already reads 0.88 at 0.4 (to 3 decimals).
		Assert.Equal(0.88f, curve.setEaseOutModerate().Evaluate(0.4f), 3);
		// The presets change the curve they are called on and return it. After setStepping(0, 1,
		// 0.5), the same variable reads 0 just before 0.5 and 1 just after.
		Assert.Equal(new[] { 0f, 1f }, new[] { curve.setStepping(0, 1, 0.5f).Evaluate(0.4f), curve.Evaluate(0.6f) });
		// A linear 0..1 curve set to loop reads 0.25 at 1.25. Set to ping-pong, the same curve
		// reads 0.75 at that time, on the way back.
		Assert.Equal(new[] { 0.25f, 0.75f }, new[] { curve.setLinear().loop().Evaluate(1.25f), curve.pingpong().Evaluate(1.25f) });
		// FlipXY on a falling curve, 1 to 0, throws an exception of exactly type System.Exception.
		Assert.Throws<System.Exception>(() => new AnimationCurve().setLinear(1, 0).FlipXY());

		var preset = ScriptableObject.CreateInstance<GTAnimationCurvePreset>();
		preset.curve = new AnimationCurve().setEaseIn();
		var o = NewObject("Preset", false);
		var tween = Tween<GTAnimateScale, Vector3>(o, AnimationType.RegularAnimation, Vector3.zero, Vector3.one);
		// The preset's ease-in curve takes the place of the tween's own curve.
		tween.curvePreset = preset;
		o.SetActive(true);
		o.PlayAnimations();
		World.Frames(8);
		Assert.InRange(o.transform.localScale.x, 0.05f, 0.45f); // eased in, behind the linear 0.47

		// The copy is set to a constant 5, yet the shared EaseIn still reads 1 at its end, so the
		// copy shares no keys with it.
		Transition.GetAnimationCurveCopy(Transition.AnimationType.EaseIn).setConstant(5);
		Assert.Equal(1f, Transition.I.EaseIn.Evaluate(1f));
	}

	/// <summary>Effect definitions, the post-processing camera, the canvas effects and the juice manager of a scene.</summary>
	static class JuiceScene
	{
		/// <summary>
		/// Static, so these definitions and their state carry over from one juice test to the next.
		/// </summary>
		public static readonly GTBulbEffectDefinition Bulb = ScriptableObject.CreateInstance<GTBulbEffectDefinition>();
		public static readonly GTOffsetEffectDefinition Offset = ScriptableObject.CreateInstance<GTOffsetEffectDefinition>();
		public static readonly GTWarpEffectDefinition Warp = ScriptableObject.CreateInstance<GTWarpEffectDefinition>();
		public static readonly GTShortPauseEffectDefinition Pause = ScriptableObject.CreateInstance<GTShortPauseEffectDefinition>();
		public static readonly GTCanvasEffectDefinition Flare = ScriptableObject.CreateInstance<GTCanvasEffectDefinition>();
		public static readonly GTCanvasEffectDefinition Particles = ScriptableObject.CreateInstance<GTCanvasEffectDefinition>();
		/// <summary>
		/// Set once in the static constructor; the tests read shader values back from it.
		/// </summary>
		public static readonly GTPostProcessing Post;

		static JuiceScene()
		{
			// World.Root is read before any definition or object is made.
			_ = World.Root;
			// The bulb's strength and size start at 1 and fall linearly to 0 over 0.3 s.
			Bulb.strengthCurve = AnimationCurve.Linear(0, 1, 1, 0);
			Bulb.sizeCurve = AnimationCurve.Linear(0, 1, 1, 0);
			Bulb.configuration.duration = 0.3f;
			// Offset and warp strengths are a constant 1, so a manipulator's strength shows
			// unchanged in the shader value.
			Offset.strengthCurve = AnimationCurve.Linear(0, 1, 1, 1);
			Warp.strengthCurve = AnimationCurve.Linear(0, 1, 1, 1);
			// The short pause lasts 0.1 s.
			Pause.configuration.duration = 0.1f;

			var flare = new GameObject("Flare", typeof(RectTransform));
			// The flare template is marked as a prefab before its component is given to the
			// definition.
			StandInEngine.MarkAsPrefab(flare);
			var flareEffect = flare.AddComponent<GTFlareEffect>();
			flareEffect.image = flare.AddComponent<Image>();
			// The flare grows from size 1 to 2 while fading from opacity 1 to 0.
			flareEffect.sizeCurve = AnimationCurve.Linear(0, 1, 1, 2);
			flareEffect.opacityCurve = AnimationCurve.Linear(0, 1, 1, 0);
			Flare.canvasEffect = flareEffect;
			Flare.configuration.duration = 0.3f;

			var particles = new GameObject("Particles", typeof(RectTransform));
			// An inactive template whose particle system emits Image particles that live 0.2 s.
			particles.SetActive(false);
			StandInEngine.MarkAsPrefab(particles);
			var particleEffect = particles.AddComponent<GTCanvasParticleEffect>();
			particleEffect.particleSystem = particles.AddComponent<GTCanvasParticleSystem>();
			particleEffect.particleSystem.particlePrefab = new GameObject("Particle", typeof(RectTransform)).AddComponent<Image>();
			particleEffect.particleSystem.particleLifetime = 0.2f;
			Particles.canvasEffect = particleEffect;
			Particles.configuration.duration = 0.2f;

			// The scene's juice initializes the definitions present when it starts; these are made after it
			foreach (var effect in new GTBaseJuiceEffectDefinition[] { Bulb, Offset, Warp, Pause, Flare, Particles }) effect.Initialize();
			// Taken only after the definitions are initialized.
			Post = GTPostProcessing.I;
		}

		/// <summary>
		/// Builds a juice definition from effect and manipulator pairs; a null manipulator becomes
		/// a default one.
		/// </summary>
		public static GTJuiceDefinition Juice(params (GTBaseJuiceEffectDefinition effect, GTJuiceEffectConfigurationManipulator manipulator)[] effects)
		{
			var juice = ScriptableObject.CreateInstance<GTJuiceDefinition>();
			foreach (var (effect, manipulator) in effects)
				juice.effects.Add(new GTJuiceDefinition.JuiceEffectSetup { effect = effect, configurationManipulator = manipulator ?? new GTJuiceEffectConfigurationManipulator() });
			return juice;
		}
	}

	[Fact]
	public void JuicePlayedOnAComponentSetsAndClearsItsEffectsAndCallsOnFinishedOnce()
	{
		World.Frames(1);
		var juice = JuiceScene.Juice((JuiceScene.Bulb, null), (JuiceScene.Pause, null), (JuiceScene.Flare, null));
		var post = JuiceScene.Post;
		int finished = 0, definitionFinished = 0;
		juice.onFinished.AddListener(() => definitionFinished++);

		juice.Play(NewObject("Target").transform, () => finished++);
		// The pause takes effect during Play: timeScale is 0 before any frame passes, and the bulb
		// strength already sits on its curve start, 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(1f, post.GetFloat("_bulbStrength"));
		// A flare instance is present in the scene.
		var flare = Object.FindObjectOfType<GTFlareEffect>();
		Assert.NotNull(flare);
		World.Frames(4);
		// Four frames later the 0.1 s pause has ended and timeScale is back at 1.
		Assert.Equal(1f, Time.timeScale);
		World.Frames(5);
		// Mid-way through its 0.3 s, the bulb strength lies between 1 and 0 and the flare has
		// grown past size 1.
		Assert.InRange(post.GetFloat("_bulbStrength"), 0.1f, 0.9f);
		Assert.True(flare.transform.localScale.x > 1f);
		Assert.Equal(0, finished);
		World.Frames(10);
		// At the end, the bulb's shader values are cleared to 0 instead of resting on the curve's
		// last value.
		Assert.Equal(0f, post.GetFloat("_bulbStrength"));
		Assert.Equal(0f, post.GetFloat("_bulbSize"));
		Assert.False(flare.gameObject.activeSelf); // back in the pool
		Assert.Equal(1, finished);
		// The caller's callback and the definition's onFinished each fire once.
		Assert.Equal(1, definitionFinished);

		// Without a caller's callback, and with no effect at all, the definition still tells it has finished.
		var quiet = JuiceScene.Juice((JuiceScene.Pause, null));
		var empty = JuiceScene.Juice();
		int quietFinished = 0, emptyFinished = 0;
		quiet.onFinished.AddListener(() => quietFinished++);
		empty.onFinished.AddListener(() => emptyFinished++);
		quiet.PlayUV(Vector2.zero);
		empty.PlayUV(Vector2.zero);
		World.Frames(6);
		// Both definitions finish within six frames, once each.
		Assert.Equal((1, 1), (quietFinished, emptyFinished));
	}

	[Fact]
	public void JuiceRunnersTakeTheManipulatedConfigurationAndEndTheirPredecessor()
	{
		World.Frames(1);
		var post = JuiceScene.Post;
		// Strength 3 and direction (2,0,0) for the offset and warp effects; the particles get a
		// default manipulator.
		var times3 = new GTJuiceEffectConfigurationManipulator { strength = 3, direction = new Vector3(2, 0, 0) };
		var juice = JuiceScene.Juice((JuiceScene.Offset, times3), (JuiceScene.Warp, times3), (JuiceScene.Particles, null));
		int finished = 0;
		juice.PlayUV(new Vector2(0.5f, 0.5f), () => finished++);
		World.Frames(2);
		// With the strength curves constant at 1, both shader strengths read the manipulator's 3.
		Assert.Equal(new[] { 3f, 3f }, new[] { post.GetFloat("_OffsetStrength"), post.GetFloat("_WarpStrength") });
		// The direction is written as a Vector4 with w 0.
		Assert.Equal(new[] { new Vector4(2, 0, 0, 0), new Vector4(2, 0, 0, 0) }, new[] { post.GetVector("_OffsetVector"), post.GetVector("_WarpVector") });

		// Only one offset at a time: a new one ends the running one.
		int firstEnded = 0;
		// An offset with strength 5, whose end callback is counted.
		JuiceScene.Offset.Play(new GTJuiceEffectConfigurationManipulator { strength = 5 }, () => firstEnded++);
		JuiceScene.Offset.Play();
		// Playing the second offset ended the first during the call, so its callback has already
		// run.
		Assert.Equal(1, firstEnded);
		// The new offset has no manipulator and shows the plain curve strength 1.
		Assert.Equal(1f, post.GetFloat("_OffsetStrength"));

		// The particle effect ends when its last particle is gone, not after a duration.
		Assert.True(World.FramesUntil(() => finished == 1, 3));
		// No particle effect object is left in the scene after it ends.
		Assert.Null(Object.FindObjectOfType<GTCanvasParticleEffect>());
	}
}
