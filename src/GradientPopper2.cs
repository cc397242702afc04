/*
 * Tints whichever of an Image, Text or SpriteRenderer is set by passing progress through a curve
 * and then a gradient. DoPop and DoUnpop cancel any running coroutine and start a new one. That
 * coroutine shows the first color, waits a delay staggered by sibling index, then steps SetPopping
 * or SetUnpopping each frame. Awake and OnEnable can trigger a pop on their own.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using NaughtyAttributes;

public class GradientPopper2 : BasePopper
{
	[Header("Reference")]
	public Image image;
	public Text text;
	public SpriteRenderer spriteRenderer;

	[Header("Forward Settings")]
	public AnimationCurve fwModifierCurve;
	public Gradient fwColorGradient;
	public float fwDelay;
	public float fwChildDelay;
	public float fwDuration;
	public float fwMutation;
	public bool onAwake;
	public bool onEnable;
	public bool skipFirst;
	public bool enableMyself;

	[Header("Reverse Settings")]
	public AnimationCurve rvModifierCurve;
	public Gradient rvColorGradient;
	public float rvDelay;
	public float rvChildDelay;
	public float rvDuration;
	public float rvMutation;
	public bool disableMyself;

	[Header("State")]
	[ReadOnly]
	public float time; 

	private bool initialized;
	/// <summary>
	/// Runs once; components are looked up only when none of the three references was assigned in
	/// the inspector.
	/// </summary>
	private void _initialize()
	{
		if (initialized)
		{
			return;
		}

		initialized = true;

		if (debug)
		{
			Debug.Log("GradientPopper2._initialize()");
		}
		if (image == null && text == null && spriteRenderer == null)
		{
			image = GetComponent<Image>();
			text = GetComponent<Text>();
			spriteRenderer = GetComponent<SpriteRenderer>();
		}
	}

	void Awake()
	{
		// Awake consumes skipFirst only when onAwake is set; otherwise the first OnEnable consumes
		// it. With skipFirst, onAwake and onEnable all set, Awake is skipped but the OnEnable that
		// follows still pops.
		if(skipFirst && onAwake)
		{
			if(debug)
			{
				Debug.Log("GradientPopper2.Awake(); Skipping first");
			}
			skipFirst = false;
		}
		else if(onAwake)
		{
			if(debug)
			{
				Debug.Log("GradientPopper2.Awake(); On Awake!");
			}
			DoPop();
		}
	}

	void OnEnable()
	{
		if(skipFirst)
		{
			if(debug)
			{
				Debug.Log("GradientPopper2.OnEnable(); Skipping first");
			}
			skipFirst = false;
		}
		else if(onEnable)
		{
			if(debug)
			{
				Debug.Log("GradientPopper2.OnEnable(); On Enable!");
			}
			DoPop();
		}
	}


	public override void DoPop()
	{
		if (enableMyself)
		{
			if (debug)
				Debug.Log("GradientPopper2.DoPop(); Enabling myself");
			// Activating first lets the coroutine start, since Unity will not start one on an
			// inactive object.
			gameObject.SetActive(true);
		}
		if (debug)
		{
			Debug.Log("GradientPopper2.DoPop()");
		}
		StopAllCoroutines();
		StartCoroutine(popSequence());
	}

	public override void DoUnpop()
	{
		if(debug)
		{
			Debug.Log("GradientPopper2.DoUnpop()");
		}
		StopAllCoroutines();
		// For the same reason, an inactive object is left as it is and disableMyself is not
		// reached.
		if(gameObject.activeInHierarchy)
		{
			if(debug)
			{
				Debug.Log("GradientPopper2.DoUnpop(); Do the unpop, becase we are active in hierarchy");
			}
			StartCoroutine(unpopSequence());
		}
	}

	public override void SetPopping(float percent)
	{
		if(debug)
		{
			Debug.Log("GradientPopper2.SetPopping(" + percent + ")");
		}

		if(debug)
		{
			Debug.Log("    fwModifierCurve.Evaluate(percent) = "+fwModifierCurve.Evaluate(percent));
		}

		if(debug)
		{
			Debug.Log("    fwColorGradient.Evaluate(modifiedPercent) = "+fwColorGradient.Evaluate(fwModifierCurve.Evaluate(percent)));
		}

		SetColor (fwColorGradient.Evaluate(fwModifierCurve.Evaluate(percent)));
	}

	public override void SetUnpopping(float percent)
	{
		if(debug)
		{
			Debug.Log("GradientPopper2.SetUnpopping(" + percent + ")");
		}

		SetColor (rvColorGradient.Evaluate(rvModifierCurve.Evaluate(percent)));
	}

	private void SetColor(Color color)
	{
		_initialize();

		if(debug)
		{
			Debug.Log("GradientPopper2.SetColor(" + color + ")");
		}

		// Only the first non-null target in this order is tinted.
		if(image != null)
		{
			image.color = color;
		}
		else if(text != null)
		{
			text.color = color;
		}
		else if(spriteRenderer != null)
		{
			spriteRenderer.color = color;
		}
	}

	private Color GetColor()
	{
		_initialize();

		if(image != null)
		{
			return image.color ;
		}
		else if(text != null)
		{
			return text.color ;
		}
		
		if(spriteRenderer != null)
		{
			return spriteRenderer.color;
		}

		return Color.magenta;
	}


	private IEnumerator popSequence()
	{ 
		if(debug)
		{
			Debug.Log("GradientPopper2.popSequence(); Start. Setting popping to initial " + 0);
		}
		SetPopping(0);
		
		// Example: fwDelay 0.2, fwChildDelay 0.1 and sibling index 3 wait 0.5 seconds.
		float startDelayTime = fwDelay + transform.GetSiblingIndex() * fwChildDelay;
		
		yield return new WaitForSeconds(startDelayTime);
		
		if(debug)
		{
			Debug.Log("GradientPopper2.popSequence(); After start delay");
		}
		
		// The duration is recomputed on every pop.
		float duration = fwDuration + GTRandom.Symmetrical(fwMutation);
		time = 0;
		// The last pass can run past the duration. For example, 0.5 seconds in 0.2-second frames
		// ends with time 0.6 and percent 1.2, and the curve settings decide how that is read.
		while(time <= duration)
		{
			time += Time.deltaTime;
			if(debug)
			{
				Debug.Log("GradientPopper2.popSequence(); In loop, setting time: "+time);
			}

			SetPopping(time/duration);
			
			yield return null;
		}
	}
	
	private IEnumerator unpopSequence()
	{ 
		if(debug)
		{
			Debug.Log("GradientPopper2.unpopSequence(); Start. Setting unpopping to initial " + 0);
		}
		SetUnpopping(0);
		
		float startDelayTime = rvDelay + transform.GetSiblingIndex() * rvChildDelay;
		
		yield return new WaitForSeconds(startDelayTime);
		
		if(debug)
		{
			Debug.Log("GradientPopper2.unpopSequence(); After start delay");
		}
		
		float duration = rvDuration + GTRandom.Symmetrical(rvMutation);
		// Time counts down, so (duration - time) / duration rises from 0; with duration 1 and time
		// 0.25 the percent is 0.75.
		time = duration;
		while(time >= 0)
		{
			time -= Time.deltaTime;
			if(debug)
			{
				Debug.Log("GradientPopper2.unpopSequence(); In loop, setting time: "+time);
			}
			
			SetUnpopping((duration-time) / duration);
			
			yield return null;
		}
		if(disableMyself)
		{
			gameObject.SetActive(false);
		}
	}
}
