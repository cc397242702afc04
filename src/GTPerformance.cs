/*
 * Manages display resolution and adaptive rendering. Suggested resolutions are derived once from
 * the maximum resolution and compared with the screen to classify it; applying one saves it to
 * device preferences and resizes the screen. DoResolutionCheck shows at most one undismissed
 * warning popup, for a too-large or off-ratio window. In adaptive render modes, FixedUpdate lowers
 * time scale and frame rate along curves as seconds without input grow.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameToolkit.Localization;

public class GTPerformance : GTSingletonBehaviour<GTPerformance>
{
	[Header("Localization")]
	public LocalizedText Title_HighResolutionWarning;
	public LocalizedText Description_HighResolutionWarning;
	public LocalizedText Label_SetSuggestedResolution;
	public LocalizedText Label_KeepCurrentResolution;
	public LocalizedText Title_NonUniformResolutionWarning;
	public LocalizedText Description_NonUniformResolutionWarning;
	public LocalizedText Label_DontShowWarningAgain;
	public LocalizedText Label_OpenSettings;
	public LocalizedText Label_Close;

	[Header("Preferences")]
	public GTBoolPreference HasDismissedHighResolutionWarning;
	public GTBoolPreference HasDismissedNonUniformResolutionWarning;
	public GTIntPreference fullscreenWidth;
	public GTIntPreference fullscreenHeight;

	[Header("Settings")]
	public AnimationCurve timeScaleCurve;
	public AnimationCurve fpsModifierCurve;
	public float totalTransitionDuration = 20f;
	public float terribleSpeedMultiplier = 2f;
	public float terribleFPSMultiplier = 0.6f;

	/// <summary>
	/// These defaults hold until InitializeSuggestedResolutions runs, which overwrites the max,
	/// large and medium pairs but leaves the small pair as set.
	/// </summary>
	public int suggestedResolutionMaxWidth = 1920;
	public int suggestedResolutionMaxHeight = 1080;
	public int suggestedResolutionLargeWidth = 1920;
	public int suggestedResolutionLargeHeight = 1080;
	public int suggestedResolutionMediumWidth = 1280;
	public int suggestedResolutionMediumHeight = 720;
	public int suggestedResolutionSmallWidth = 1280;
	public int suggestedResolutionSmallHeight = 480;

	/// <summary>
	/// Shown read-only: the values FixedUpdate last applied and the multipliers chosen by
	/// SetRenderSpeed.
	/// </summary>
	[Header("State")]
	[ReadOnly]
	public float currentTimeScale;
	[ReadOnly]
	public float currentTargetFrameRate;
	[ReadOnly]
	public float renderSpeedMultiplier;
	[ReadOnly]
	public float renderFPSMultiplier;

	[Header("Debug")]
	[Buttons("Toggle", "ToggleLowQuality")]
	public ButtonsContainer toggle;
	private GTRenderSpeed renderSpeed;
	private float lastMoveTime;

	protected override void OnSingletonInitialize()
	{

	}

	bool suggestedResolutionsInitialized;
	public void InitializeSuggestedResolutions()
	{
		// Runs once per instance. The Is...Current queries, the setters and DoResolutionCheck call
		// it first, so the fields are filled whichever of them is used first.
		if (suggestedResolutionsInitialized) return;

		suggestedResolutionsInitialized = true;

		Resolution maxResolution = GTSystem.GetMaxResolution();
		// Height over width. For a 3840x2160 maximum the ratio is 0.5625, so large becomes
		// 1920x1080 and medium becomes 1280x720 after each side is divided by 1.5.
		float trueAspectRatio = (float) maxResolution.height / maxResolution.width;

		suggestedResolutionMaxWidth = maxResolution.width;
		suggestedResolutionMaxHeight = maxResolution.height;

		suggestedResolutionLargeWidth = Mathf.Min(maxResolution.width, 1920);
		suggestedResolutionLargeHeight = (int) (suggestedResolutionLargeWidth * trueAspectRatio);

		suggestedResolutionMediumWidth = (int) (suggestedResolutionLargeWidth / 1.5f);
		suggestedResolutionMediumHeight = (int) (suggestedResolutionLargeHeight / 1.5f);
	}

	public bool LargeSuggestedResolutionIsMaxResolution()
	{
		return suggestedResolutionMaxWidth == suggestedResolutionLargeWidth && suggestedResolutionMaxHeight == suggestedResolutionLargeHeight;
	}

	public bool IsCurrentResolutionSetToCustom()
	{
		// True when the screen size matches none of the max, large or medium suggestions.
		return !IsMaxResolutionCurrent() && !IsLargeResolutionCurrent() && !IsMediumResolutionCurrent();
	}

	public bool IsMaxResolutionCurrent()
	{
		InitializeSuggestedResolutions();

		return Screen.width == suggestedResolutionMaxWidth && Screen.height == suggestedResolutionMaxHeight;
	}

	public bool IsLargeResolutionCurrent()
	{
		InitializeSuggestedResolutions();

		return Screen.width == suggestedResolutionLargeWidth && Screen.height == suggestedResolutionLargeHeight;
	}

	public bool IsMediumResolutionCurrent()
	{
		InitializeSuggestedResolutions();

		return Screen.width == suggestedResolutionMediumWidth && Screen.height == suggestedResolutionMediumHeight;
	}

	public void SetMaximumResolution()
	{
		InitializeSuggestedResolutions();
		// Saves the choice to the device preferences before applying it, keeping the current
		// fullscreen mode.
		fullscreenWidth.DeviceValue = suggestedResolutionMaxWidth;
		fullscreenHeight.DeviceValue = suggestedResolutionMaxHeight;
		Screen.SetResolution(suggestedResolutionMaxWidth, suggestedResolutionMaxHeight, Screen.fullScreen);
	}

	public void SetLargeSuggestedResolution()
	{
		InitializeSuggestedResolutions();
		fullscreenWidth.DeviceValue = suggestedResolutionLargeWidth;
		fullscreenHeight.DeviceValue = suggestedResolutionLargeHeight;
		Screen.SetResolution(suggestedResolutionLargeWidth, suggestedResolutionLargeHeight, Screen.fullScreen);
	}

	public void SetMediumSuggestedResolution()
	{
		InitializeSuggestedResolutions();
		fullscreenWidth.DeviceValue = suggestedResolutionMediumWidth;
		fullscreenHeight.DeviceValue = suggestedResolutionMediumHeight;
		Screen.SetResolution(suggestedResolutionMediumWidth, suggestedResolutionMediumHeight, Screen.fullScreen);
	}

	public void DoResolutionCheck()
	{
		InitializeSuggestedResolutions();

		// Ratios here are width over height, taken from the window resolution reported by
		// GTSettings rather than from Screen.
		var max = GTSystem.GetMaxResolution();
		var current = GTSettings.CurrentWindowResolution;
		float currentRatio = (float) current.width / current.height;
		float nativeRatio = (float) max.width / max.height;

		if (!HasDismissedHighResolutionWarning.DeviceValue)
		{
			// Either side above the large suggestion triggers the warning, for example 2560x1440
			// against 1920x1080.
			if (current.width > suggestedResolutionLargeWidth || current.height > suggestedResolutionLargeHeight)
			{
				var popup = GTPopup.MakeWarningPopup(Title_HighResolutionWarning,
					Description_HighResolutionWarning.Format(current.width.ToString(), current.height.ToString(),
						suggestedResolutionLargeWidth.ToString(), suggestedResolutionLargeHeight.ToString(),
						suggestedResolutionMediumWidth.ToString(), suggestedResolutionMediumHeight.ToString())
				);
				// The checkbox result arrives as text under the key "hide". Only bool.TrueString
				// stores the warning as dismissed; any other value, including unchecked, stores
				// false.
				popup.formHelper.AddCheckbox(Label_DontShowWarningAgain, "hide", false);
				popup.RemoveButtons();
				popup.SetOnSubmit(data => {
					HasDismissedHighResolutionWarning.DeviceValue = data["hide"] == bool.TrueString;
				});
				popup.AddSubmitButton(Label_Close);
				popup.AddSubmitButton(Label_OpenSettings, GTSettings.I.ShowSettings);
				popup.Show();
				// Returning here keeps the ratio warning from stacking on the high-resolution
				// popup in the same call.
				return;
			}
		}

		// Accepts ratios within 0.05 of native. A 16:9 native ratio of about 1.778 accepts roughly
		// 1.73 to 1.83, so a 1600x1200 window at 1.333 triggers the warning.
		bool matchesNativeRatio = nativeRatio - 0.05 < currentRatio && currentRatio < nativeRatio + 0.05;
		if (!HasDismissedNonUniformResolutionWarning.DeviceValue && !matchesNativeRatio)
		{
			var popup = GTPopup.MakeWarningPopup(Title_NonUniformResolutionWarning,
				Description_NonUniformResolutionWarning.Format(current.width.ToString(), current.height.ToString(),
					suggestedResolutionLargeWidth.ToString(), suggestedResolutionLargeHeight.ToString(),
					suggestedResolutionMediumWidth.ToString(), suggestedResolutionMediumHeight.ToString()));
			popup.formHelper.AddCheckbox(Label_DontShowWarningAgain, "hide", false);
			popup.RemoveButtons();
			popup.SetOnSubmit(data => {
				HasDismissedNonUniformResolutionWarning.DeviceValue = data["hide"] == bool.TrueString;
			});
			popup.AddSubmitButton(Label_Close);
			popup.AddSubmitButton(Label_OpenSettings, GTSettings.I.ShowSettings);
			popup.Show();
		}
	}

	public void SetRenderSpeed(GTRenderSpeed renderSpeed)
	{
		this.renderSpeed = renderSpeed;
		// Restarts the idle timer so adaptive modes begin at the start of their curves.
		lastMoveTime = Time.realtimeSinceStartup;

		switch (renderSpeed)
		{
			case GTRenderSpeed.MAXIMUM:
				Application.targetFrameRate = 60;
				Time.timeScale = 1;
				renderSpeedMultiplier = 1;
				renderFPSMultiplier = 1;
				break;
			case GTRenderSpeed.LOW_ADAPTIVE:
				// Adaptive modes start from the frame rate curve at zero idle time; time scale is
				// left to FixedUpdate.
				Application.targetFrameRate = (int) fpsModifierCurve.Evaluate(0);
				renderSpeedMultiplier = 1;
				renderFPSMultiplier = 1;
				break;
			case GTRenderSpeed.TERRIBLE_ADAPTIVE:
				Application.targetFrameRate = (int) fpsModifierCurve.Evaluate(0);
				// Terrible mode moves along the curves faster by the speed multiplier and scales
				// frame rate by the FPS multiplier, 2 and 0.6 by default.
				renderSpeedMultiplier = terribleSpeedMultiplier;
				renderFPSMultiplier = terribleFPSMultiplier;
				break;
		}
	}

	public GTRenderSpeed GetRenderSpeed()
	{
		return this.renderSpeed;
	}

	/// <summary>
	/// Debug button: switches between maximum and low adaptive render speed.
	/// </summary>
	public void ToggleLowQuality()
	{
		GTSettings.I.SetRenderSpeed(renderSpeed == GTRenderSpeed.MAXIMUM ? GTRenderSpeed.LOW_ADAPTIVE : GTRenderSpeed.MAXIMUM);
	}

	Vector3 lastMousePosition;
	public void FixedUpdate()
	{
		if (renderSpeed == GTRenderSpeed.MAXIMUM)
			// Always maximum frames
			return;

		bool mouseMoved = lastMousePosition != Input.mousePosition;

		if (Input.anyKey)
			// Keyboard action, but keep doing
			lastMoveTime = Mathf.Max(lastMoveTime, Time.realtimeSinceStartup - 6f);

		if (mouseMoved)
			// Mouse is moved, go
			lastMoveTime = Time.realtimeSinceStartup;

		// Uses unscaled real time, so the idle measurement is not affected by the time scale set
		// below. With a speed multiplier of 2, five idle seconds sample the curves at 10.
		float timeblend = (Time.realtimeSinceStartup - lastMoveTime) * renderSpeedMultiplier;

		currentTimeScale = timeScaleCurve.Evaluate(timeblend);
		currentTargetFrameRate = fpsModifierCurve.Evaluate(timeblend) * renderFPSMultiplier;

		Time.timeScale = currentTimeScale;
		// The frame rate curve's value times the FPS multiplier is rounded, for example 30 × 0.6 =
		// 18.
		Application.targetFrameRate = Mathf.RoundToInt(currentTargetFrameRate);

		lastMousePosition = Input.mousePosition;
	}
}
