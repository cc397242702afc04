/*
 * Decides which animation requests reach this component by matching their type, category and
 * subcategory against its own, then hands matching ones to QueueAnimationRequest. Every public
 * method only builds an AnimationRequest from a command and a type, adds the caller's category and
 * subcategory or nulls, and sends it through that filter. A null category or subcategory in a
 * request acts as a wildcard, and so does Any on either side for the type.
 */
using UnityEngine;
using UnityEngine.Serialization;

public abstract class GTAnimateFiltered : GTAnimateRoot
{
	/// <summary>
	/// Setting this to Any accepts requests of every type.
	/// </summary>
	[Space(10)]
	[EnumButtons(2)]
	public AnimationType animationType;

	[Tooltip("This allows you to trigger only animations with the given category. The onEnableBehaviour setting is not affected by this category")]
	public GTAnimationCategoryDefinition animationCategory = null;

	[FormerlySerializedAs("animationTag")]
	[Tooltip("This allows you to divide up the animationCategory with subcategories. There is currently no way to trigger all animations with category regardless of subcategory, for backwards compatibility reasons.")]
	public string animationSubcategory = null;

	protected bool IsRequestValidForThisAnimation(AnimationRequest request)
	{
		// The type passes if either side is Any or both are equal. For example, a TransitionIn
		// request is refused by a RegularAnimation component but accepted by an Any one.
		if(
			request.type != AnimationType.Any &&
			this.animationType != AnimationType.Any &&
			this.animationType != request.type
		) return false;

		// Categories are compared as objects, so a component with no category accepts only
		// requests that also name none.
		if(
			request.category != this.animationCategory &&
			request.category != null
		) return false;

		// Subcategory strings compare by value and case; only null in the request matches any
		// subcategory.
		if(
			request.subcategory != this.animationSubcategory &&
			request.subcategory != null
		) return false;

		return true;
	}

	void FilterRequestAndThenQueue(AnimationRequest request)
	{
		// Refused requests are dropped without any callback to the request.
		if(!IsRequestValidForThisAnimation(request)) return;
		this.QueueAnimationRequest(request);
	}

	// plays

	public void PlayTransitionOutAnimationByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		// Play methods each wrap PlayAnimation with a fixed or given type; a null category passed
		// to the ByCategory forms still works as a wildcard.
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PlayAnimation,
			AnimationType.TransitionOut,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PlayTransitionInAnimationByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PlayAnimation,
			AnimationType.TransitionIn,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PlayRegularAnimationByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PlayAnimation,
			AnimationType.RegularAnimation,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PlayAnimationByTypeAndCategory(
		AnimationType triggerAnimationType,
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PlayAnimation,
			triggerAnimationType,
			triggerCategory,
			triggerSubcategory
		));
	}

	/// <summary>
	/// Passes no category or subcategory, so it reaches components of the given type in every
	/// category.
	/// </summary>
	public void PlayAnimationByType(
		AnimationType triggerAnimationType
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PlayAnimation,
			triggerAnimationType,
			null,
			null
		));
	}

	// pauses

	public void PauseTransitionOutAnimationAtEndByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		// Pause-at-end methods snap matching components to curve position 1 rather than playing.
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtEnd,
			AnimationType.TransitionOut,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PauseTransitionInAnimationAtEndByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtEnd,
			AnimationType.TransitionIn,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PauseRegularAnimationAtEndByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtEnd,
			AnimationType.RegularAnimation,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PauseAnimationAtEndByTypeAndCategory(
		AnimationType triggerAnimationType,
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtEnd,
			triggerAnimationType,
			triggerCategory,
			triggerSubcategory
		));
	}

	/// <summary>
	/// Passes a wildcard category and subcategory, as PlayAnimationByType does.
	/// </summary>
	public void PauseAnimationAtEndByType(
		AnimationType triggerAnimationType
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtEnd,
			triggerAnimationType,
			null,
			null
		));
	}

	/// <summary>
	/// Pause-at-start methods rest matching components at curve position 0.
	/// </summary>
	public void PauseTransitionOutAnimationAtStartByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtStart,
			AnimationType.TransitionOut,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PauseTransitionInAnimationAtStartByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtStart,
			AnimationType.TransitionIn,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PauseRegularAnimationAtStartByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtStart,
			AnimationType.RegularAnimation,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PauseAnimationAtStartByTypeAndCategory(
		AnimationType triggerAnimationType,
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtStart,
			triggerAnimationType,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void PauseAnimationAtStartByType(
		AnimationType triggerAnimationType
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.PauseAnimationAtStart,
			triggerAnimationType,
			null,
			null
		));
	}

	// stops

	public void StopTransitionOutAnimationByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		// Stop methods end a running animation and rest the value at the start or end, depending
		// on the receiving component's type.
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.StopAnimation,
			AnimationType.TransitionOut,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void StopTransitionInAnimationByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.StopAnimation,
			AnimationType.TransitionIn,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void StopRegularAnimationByCategory(
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.StopAnimation,
			AnimationType.RegularAnimation,
			triggerCategory,
			triggerSubcategory
		));
	}

	public void StopAnimationByTypeAndCategory(
		AnimationType triggerAnimationType,
		GTAnimationCategoryDefinition triggerCategory,
		string triggerSubcategory
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.StopAnimation,
			triggerAnimationType,
			triggerCategory,
			triggerSubcategory
		));
	}

	/// <summary>
	/// Like the other ByType forms, this matches any category.
	/// </summary>
	public void StopAnimationByType(
		AnimationType triggerAnimationType
	) {
		FilterRequestAndThenQueue(new AnimationRequest(
			AnimationCommand.StopAnimation,
			triggerAnimationType,
			null,
			null
		));
	}
}
