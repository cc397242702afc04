/*
 * Defines a juice effect as an asset and runs its instances: each Play overload turns its target
 * into a transform to follow or a screen UV, copies the configuration, lets the subclass build a
 * runner, registers it and then starts it. Runners are kept in this definition's own list and in a
 * static dictionary keyed by feature tag, so every definition that returns the same tag shares one
 * list. While the own list is non-empty, OnUpdate is registered with GTRun; it ticks live runners
 * and removes ended ones. Initialize must run before any Play, because it caches the tag that
 * registration indexes by.
 */
using System;
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;
// Helpers
using Random = UnityEngine.Random;
// ReSharper disable UnusedMember.Global
public abstract class GTBaseJuiceEffectDefinition : ScriptableObject{
	protected GTJuice juiceManager;
	public bool followSource = true;
	[Buttons(new[] { "Play Effect", "PlayDebug" })]
	public ButtonsContainer debug;
	
	[HeaderAttribute("Settings")]
	public GTJuiceEffectConfiguration configuration;
	
	/// <summary>
	/// Static and shared by every definition of every subclass. Entries are only ever added, and a
	/// tag's list holds runners from all definitions with that tag until their owners remove them.
	/// </summary>
	private static Dictionary<string, List<IGTJuiceEffectRunner>> runningFeatureEffects = new();
	/// <summary>
	/// True while OnUpdate is registered with GTRun, so AddRunner subscribes only once.
	/// </summary>
	private bool listeningToUpdate;
	private string effectFeatureTag;
	/// <summary>
	/// Runners owned by this definition, in the order OnUpdate ticks them.
	/// </summary>
	private List<IGTJuiceEffectRunner> runningEffects = new();

	/// <summary>
	/// The definition calls Update on a runner every frame until IsEnded returns true, then drops
	/// it. The UV overload of Start is used for runners that do not follow a transform.
	/// </summary>
	public interface IGTJuiceEffectRunner{
		void Start(Transform follow, Action onFinished);
		void Start(Vector2 uv, Action onFinished);
		void Update();
		void End();
		bool IsEnded();
	}
	
	/// <summary>
	/// When true, adding a runner first calls End on every registered runner with the same tag,
	/// including runners owned by other definitions.
	/// </summary>
	protected abstract bool AllowOnlyOneAtATime();
	protected abstract string GetJuiceFeatureTag();
	/// <summary>
	/// Read once per runner, in its constructor. When false, the runner keeps going past its
	/// duration until End is called by other code.
	/// </summary>
	protected abstract bool EffectEndsAutomatically();
	protected abstract void OnInitialize();
	/// <summary>
	/// Receives the copy from DetermineConfiguration, with the manipulator already applied.
	/// </summary>
	protected abstract IGTJuiceEffectRunner CreateRunner(GTJuiceEffectConfiguration configuration);
	protected abstract void OnRunnerStarted(IGTJuiceEffectRunner runner);
	protected abstract void OnRunnerEnded(IGTJuiceEffectRunner runner);
	
	//---------------------------------------------------------------------------------------------------------
	//
	//                                                Editor Convenience
	//
	//---------------------------------------------------------------------------------------------------------

	private void Reset() {
		// Unity calls Reset in the editor when the asset is reset. A missing configuration is
		// created; an existing one has its own Reset called instead of being replaced.
		if (configuration == null) {
			configuration = new GTJuiceEffectConfiguration();
		} else {
			configuration.Reset();
		}
	}
	
	
	//---------------------------------------------------------------------------------------------------------
	//
	//                                                System Functions
	//
	//---------------------------------------------------------------------------------------------------------
	
	public virtual void Initialize() {
		listeningToUpdate = false;
		juiceManager = GTJuice.I;
		
		// The tag is cached here, and AddRunner and RemoveRunner index the dictionary with it
		// directly, so playing before Initialize has no valid key.
		effectFeatureTag = GetJuiceFeatureTag();
		// Only the first definition to initialize with a given tag creates its list; later ones
		// reuse it.
		if (!runningFeatureEffects.ContainsKey(effectFeatureTag)) {
			runningFeatureEffects.Add(effectFeatureTag, new List<IGTJuiceEffectRunner>());
		}
			
		// The subclass hook runs after the manager and the tag are set up.
		OnInitialize();
	}

	private bool IsJuiceFeatureActive(){
		return (runningFeatureEffects.ContainsKey(effectFeatureTag)) && (runningFeatureEffects[effectFeatureTag].Count > 0);
	}
	
	private void StopEffectsWithSameJuiceFeature() {
		if (IsJuiceFeatureActive()) {
			// End only flags the runners, so the list does not change during this loop. The ended
			// runners stay registered until their owners' OnUpdate sees IsEnded and removes them.
			runningFeatureEffects[effectFeatureTag].ForEachItem(i => {
				i.End();
			});
		}
	}
	
	private void AddRunner(IGTJuiceEffectRunner runner) {
		// True only when the tag's list exists and has entries. Example: a bulb is playing and a
		// second bulb is played; the first is ended at once, writing its final timing values,
		// before the new runner is added.
		if ((AllowOnlyOneAtATime()) && (runningFeatureEffects.GetOrDefault(effectFeatureTag)?.IsNullOrEmpty() == false)) {
			StopEffectsWithSameJuiceFeature();
		} 
		runningFeatureEffects[effectFeatureTag].Add(runner);
		
		runningEffects.Add(runner);
		
		// Fires when the runner is registered, before its Start and before any delay has elapsed.
		OnRunnerStarted(runner);
		
		if (!listeningToUpdate) {
			GTRun.AddUpdateListener(OnUpdate);
			listeningToUpdate = true;
		}
	}

	private void RemoveRunner(IGTJuiceEffectRunner runner) {
		// Removing effect from feature dict
		runningFeatureEffects[effectFeatureTag].Remove(runner);
		
		// Removing effect from main list
		runningEffects.Remove(runner);
		
		// Called once for each removed runner, pairing with OnRunnerStarted.
		OnRunnerEnded(runner);
		
		// Unsubscribes only when this definition's own list is empty. Other definitions sharing
		// the tag keep their own subscriptions.
		if (runningEffects.Count == 0) {
			GTRun.RemoveUpdateListener(OnUpdate);
			listeningToUpdate = false;
		}
	}
	
	private void OnUpdate() {
		// Count is re-read on each pass, so runners appended during the loop, for example by an
		// onFinished callback, are reached in the same pass. A runner that ends inside its own
		// Update is removed on the next pass.
		for (int i = 0; i < runningEffects.Count; i++) {
			IGTJuiceEffectRunner toPlay = runningEffects[i];
			if (toPlay.IsEnded()) {
				RemoveRunner(toPlay);
				// Removal shifts the next runner into slot i. Example: with [A, B] and A ended, A
				// is removed, i goes to -1 and then to 0, and B is still updated this frame.
				--i;
				continue;
			}
			
			toPlay.Update();
		}
	}
	
	//---------------------------------------------------------------------------------------------------------
	//
	//                                                Playing effects
	//
	//---------------------------------------------------------------------------------------------------------
	
	private GTJuiceEffectConfiguration DetermineConfiguration(GTJuiceEffectConfigurationManipulator configurationManipulator = null) {
		// Each runner gets the object returned by Copy, so the manipulator and the runner's own
		// writes, such as the screen shake's direction, go there rather than to the asset's
		// configuration.
		GTJuiceEffectConfiguration result = configuration.Copy();
		
		// Optionally manipulate configuration
		configurationManipulator?.Apply(result);
		
		return result;
	}
	
	public void PlayFollow(Transform follow, GTJuiceEffectConfigurationManipulator configurationManipulator = null, Action onFinished = null) {
		// The runner is registered before it is started. Registering may end other runners of the
		// tag, and it fires OnRunnerStarted ahead of the runner's own OnStart.
		IGTJuiceEffectRunner newRunner = CreateRunner(DetermineConfiguration(configurationManipulator));
		AddRunner(newRunner);
		newRunner.Start(follow, onFinished);
	}

	public void PlayUV(Vector2 uv, GTJuiceEffectConfigurationManipulator configurationManipulator = null, Action onFinished = null) {
		IGTJuiceEffectRunner newRunner = CreateRunner(DetermineConfiguration(configurationManipulator));
		AddRunner(newRunner);
		newRunner.Start(uv, onFinished);
	}

	private void PlayDebug() {
	}
	
	// Overloads
	
	/// <summary>
	/// Plays centered on screen (UV = 0.5, 0.5)
	/// </summary>
	public void Play(GTJuiceEffectConfigurationManipulator configurationManipulator = null, Action onFinished = null) {
		PlayUV(Vector2.one * 0.5f, configurationManipulator, onFinished);
	}
	
	public void Play(Component obj, GTJuiceEffectConfigurationManipulator configurationManipulator = null, Action onFinished = null) {
		PlayFollow(obj.transform, configurationManipulator, onFinished);
	}

	public void Play(GameObject obj, GTJuiceEffectConfigurationManipulator configurationManipulator = null, Action onFinished = null) {
		PlayFollow(obj.transform, configurationManipulator, onFinished);
	}

	/// <summary>
	/// The position is converted once, so the effect stays where the point was on screen when Play
	/// was called.
	/// </summary>
	public void Play(Vector3 worldPosition, GTJuiceEffectConfigurationManipulator configurationManipulator = null, Action onFinished = null) {
		PlayUV(GTCamera.WorldToUV(worldPosition), configurationManipulator, onFinished);
	}

	/// <summary>
	/// xy is taken as screen coordinates and converted to UV.
	/// </summary>
	public void Play(Vector2 xy, GTJuiceEffectConfigurationManipulator configurationManipulator = null, Action onFinished = null) {
		PlayUV(GTCamera.ScreenToUV(xy), configurationManipulator, onFinished);
	}
	
	// Processors
	
	public abstract class GTBaseJuiceEffectRunner<T> : IGTJuiceEffectRunner where T : GTBaseJuiceEffectDefinition{
		
		[HeaderAttribute("Runtime values")]
		public T definition;
		public bool active;
		public bool started;
		public bool ended;
		public Transform follow;
		public Vector2 uv;
		/// <summary>
		/// Effect time, scaled by speed. It starts at 0 and advances only after the start frame.
		/// </summary>
		public float time;
		public float delay;
		public GTJuiceEffectConfiguration configuration;

		private Action onFinished;
		/// <summary>
		/// The frame of InternalStart. Update skips that frame so that time does not advance in it.
		/// </summary>
		private int startFrame;
		private bool endsAutomatically;
		/// <summary>
		/// Set only for RectTransform followees; its render mode decides how UpdateUV converts the
		/// position.
		/// </summary>
		private Canvas followeeCanvas;

		public abstract void OnStart();
		public abstract void OnUpdateUV();
		public abstract float GetDeltaTime();
		public abstract void OnEnd();
		public abstract void OnUpdateTiming();
		
		/// <summary>
		/// Example: with duration 0.5 and time 0.2, Percent is 0.4. After End sets time to
		/// duration, Percent is 1.
		/// </summary>
		public float Percent => (time / configuration.duration).Clamp01();

		#region Constructor
		
		public GTBaseJuiceEffectRunner(T definition, GTJuiceEffectConfiguration configuration) {
			this.definition = definition;
			this.configuration = configuration;

			this.endsAutomatically = definition.EffectEndsAutomatically();
			
			active = false;
			started = false;
			ended = false;
		}
		
		#endregion

		#region Triggering Effect
		
		public void Start(Transform follow, Action onFinished = null) {
			// The first UV is always converted from the world position. For UI followees it is
			// corrected by the UpdateUV call in InternalStart.
			Start(follow, GTCamera.WorldToUV(follow.position), onFinished);
		}

		public void Start(Vector2 uv, Action onFinished = null) {
			// follow is null, so UpdateUV never changes this uv.
			Start(null, uv, onFinished);
		}
		
		private void Start(Transform follow, Vector2 uv, Action onFinished = null) {
			started = false;
			active = true;
			time = 0;
			delay = configuration.delay;
			this.follow = follow;
			this.onFinished = onFinished;
			this.uv = uv;
			if ((follow != null) && (follow.transform is RectTransform)) {
				this.followeeCanvas = follow.GetComponentInParent<Canvas>();
			}
			// With no delay the effect starts inside the Play call. A positive delay is counted
			// down in Update.
			if (delay <= 0) {
				InternalStart();
			}
		}

		/// <summary>
		/// OnStart runs first, so subclass resources such as a placed canvas effect exist before
		/// the first UV and timing writes. UpdateUV runs here even when followSource is false.
		/// </summary>
		private void InternalStart() {
			started = true;
			this.startFrame = Time.frameCount;
			OnStart();
			UpdateUV();
			OnUpdateTiming();
		}

		public bool IsStartedThisFrame => Time.frameCount == startFrame;

		
		private void UpdateUV() {
			
			if (follow != null) {
				if (followeeCanvas != null) {
					// With an overlay canvas the transform position is already in screen pixels,
					// so it needs ScreenToUV. Camera and world space canvases sit in the world, so
					// they use WorldToUV.
					if (followeeCanvas.renderMode == RenderMode.ScreenSpaceOverlay) {
						uv = GTCamera.ScreenToUV(follow.position);
					} else {
						uv = GTCamera.WorldToUV(follow.position);
					}
					
				} else {
					uv = GTCamera.WorldToUV(follow.position);	
				}
			}

			
			OnUpdateUV();
		}
		
		#endregion

		#region Update

		public void Update() {

			// Does nothing before Start, since active is false until then, and does nothing after
			// End.
			if (!active || ended) return;
			
			// The delay counts down in the subclass's delta units. Example: delay 0.1 and 0.04 per
			// frame gives 0.06, 0.02, then -0.02, so the effect starts on the third frame; the
			// overshoot is not added to time.
			if (!started) {
				delay -= GetDeltaTime();
				if (delay <= 0) {
					InternalStart();
				}
				return;
			}

			if (Time.frameCount == startFrame) {
				return;
			}

			// Example: speed 2 with a 0.016 delta adds 0.032 to time.
			time += GetDeltaTime() * configuration.speed;

			// followSource is read from the definition every frame, so changing it affects runners
			// that are already playing.
			if (definition.followSource) {
				UpdateUV();
			}
			
			OnUpdateTiming();

			if (endsAutomatically) {
				// Example: duration 0.3 and time 0.31 gives active false, then End.
				active = time < configuration.duration;

				if (!active) {
					End();
				}
			}
		}
		
		/// <summary>
		/// Repeat calls return early, so onFinished is invoked at most once. End does not check
		/// started, so a runner still waiting on its delay also runs OnUpdateTiming and OnEnd here.
		/// </summary>
		public void End() {
			if (ended) {
				return;
			}
			active = false;
			ended = true;
			// Forces Percent to 1 before the final timing write, even when the run is cut short by
			// a newer runner with the same tag.
			time = configuration.duration;
			OnUpdateTiming();
			OnEnd();
			onFinished?.Invoke();
			onFinished = null;
		}

		public bool IsEnded(){
			return ended;
		}

		
		#endregion


	}
}
