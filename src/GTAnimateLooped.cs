/*
 * Wobbles this object's scale, z rotation and position around values captured once at start, each
 * driven by its own curve and clock. Every LateUpdate advances each enabled clock by deltaTime ×
 * generalSpeed × that axis's speed and sets the value to start + effect × curve(time). Disabling
 * restores the captured values; Reinitialize and the ResetStart methods capture them again from
 * the current transform.
 */
using UnityEngine;

public class GTAnimateLooped : MonoBehaviour {
	[Header("Time")]
	public float generalSpeed = 1;
	public bool separateAxis = true;

	[Header("Scale")]
	public bool useScale = false;
	public Vector2 scaleStartTime = new Vector2(0, 0);
	public bool randomizeScaleStartTimes = false;
	Vector2 scaleTime;
	public Vector2 scaleEffect = new Vector2(0.05f, 0.05f);
	Vector2 scaleStart;
	public AnimationCurve scaleCurve;
	public Vector2 scaleSpeed = new Vector2(0.8f, 1.1f);
	
	[Header("Rotation")]
	public bool useRotation = false;
	public float rotationStartTime = 0;
	public bool randomizeRotationeStartTimes = false;
	float rotationTime;
	public float rotationEffect = 5f;
	float rotationStart;
	public AnimationCurve rotationCurve;
	public float rotationSpeed = 1f;
	
	[Header("Position")]
	public bool usePosition = false;
	public Vector2 positionStartTime = new Vector2(0, 0);
	public bool randomizePositionStartTimes = false;
	Vector2 positionTime;
	public Vector2 positionEffect = new Vector2(10, 10);
	Vector2 positionStart;
	public AnimationCurve positionCurve;
	public Vector2 positionSpeed = new Vector2(0.8f, 1.1f);

	
	/// <summary>
	/// Guards StartInitialize so a second call keeps the first capture; Reinitialize clears it to
	/// force a fresh one.
	/// </summary>
	bool startInitialized;

	RectTransform rectTransform;
	void Awake() {
		StartInitialize();
	}

	void StartInitialize() {
		if(startInitialized) return;
		startInitialized = true;

		scaleStart = transform.localScale;
		// Random start times lie in [0, 1], so copies of the object begin at different points of
		// their curves.
		scaleTime  = randomizeScaleStartTimes ? new Vector2(Random.value, Random.value) : scaleStartTime;

		rotationStart = transform.localEulerAngles.z;
		rotationTime  = randomizeRotationeStartTimes ? Random.value : rotationStartTime;

		rectTransform = GetComponent<RectTransform>();
		// UI objects use anchoredPosition and others use localPosition; OnDisable and LateUpdate
		// make the same choice.
		positionStart = ( rectTransform != null ? rectTransform.anchoredPosition : (Vector2) transform.localPosition );
		positionTime  = randomizePositionStartTimes ? new Vector2(Random.value, Random.value) : positionStartTime;
	}

	void OnDisable() {
		// reset back to start value
		if(useRotation) {
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, rotationStart);
		}
		
		if(useScale) {
			transform.localScale = scaleStart;
		}

		if(usePosition) {
			if(rectTransform != null) {
				rectTransform.anchoredPosition = positionStart;
			} else {
				transform.localPosition = positionStart;
			}
		}
	}

	public void Reinitialize() {
		startInitialized = false;
		StartInitialize();
	}

	/// <summary>
	/// Captures only the base again; the clocks keep running, so the wobble continues in the same
	/// phase around the new base.
	/// </summary>
	public void ResetStartPosition() {
		positionStart = ( rectTransform != null ? rectTransform.anchoredPosition : (Vector2) transform.localPosition );
	}

	public void ResetStartRotation() {
		rotationStart = transform.localEulerAngles.z;
	}

	public void ResetStartScale() {
		scaleStart = transform.localScale;
	}

	void LateUpdate() {
		float increment = Time.deltaTime * generalSpeed;

		// scale
		if(useScale) {
			// Example: generalSpeed 1 and scaleSpeed.x 0.8 at 60 fps add about 0.0133 per frame.
			// With scaleStart 1, effect 0.05 and a curve value of 1, the scale is 1.05.
			scaleTime.x += increment * scaleSpeed.x;
			float newXScale = scaleStart.x + scaleEffect.x * scaleCurve.Evaluate(scaleTime.x);

			// Without separateAxis the y scale copies x, so the object scales evenly and
			// scaleTime.y does not advance.
			float newYScale = newXScale;
			if(separateAxis) {
				scaleTime.y += increment * scaleSpeed.y;
				newYScale = scaleStart.y + scaleEffect.y * scaleCurve.Evaluate(scaleTime.y);
			}

			transform.localScale = new Vector2(newXScale, newYScale);
		}

		// rotation
		if(useRotation) {
			// Clocks grow without bound, so whether the motion repeats depends on the curve's wrap
			// mode beyond its last key.
			rotationTime += increment * rotationSpeed;

			float newRotation = rotationStart + rotationEffect * rotationCurve.Evaluate(rotationTime);
			
			// Only z is driven; the x and y angles are written back as they were read.
			transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, newRotation);
		}

		// position
		if(usePosition) {
			positionTime.x += increment * positionSpeed.x;
			float newXPosition = positionStart.x + positionEffect.x * positionCurve.Evaluate(positionTime.x);

			// Position ignores separateAxis; y always has its own clock.
			positionTime.y += increment * positionSpeed.y;
			float newYPosition = positionStart.y + positionEffect.y * positionCurve.Evaluate(positionTime.y);

			if(rectTransform != null) {
				rectTransform.anchoredPosition = new Vector2(newXPosition, newYPosition);
			} else {
				transform.localPosition = new Vector2(newXPosition, newYPosition);
			}
		}
	}

}
