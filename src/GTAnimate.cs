/*
 * Provides extension methods on GameObject and Component that build an AnimationRequest and hand
 * it to the GTAnimateRoot components on an object or its descendants. Each Component overload
 * forwards to the GameObject overload of its gameObject. The named helpers pick a command and a
 * type before reaching the single SendAnimationRequest: Play sends PlayAnimation, Anticipate sends
 * PauseAnimationAtStart, End sends PauseAnimationAtEnd and Stop sends StopAnimation. When no root
 * accepts a transition request, SendAnimationRequest sets the object's active state itself and
 * then notifies the request. Every method returns the request it sent, so callers can keep it.
 */
using UnityEngine;
using System.Linq;

public static class GTAnimate
{
    /// <summary>
    /// Resolving to component.gameObject means every root on that object is searched, not only the
    /// calling component.
    /// </summary>
    public static AnimationRequest SendAnimationCommand(this Component component, AnimationCommand command)
    {
        return component.gameObject.SendAnimationCommand(command);
    }
    /// <summary>
    /// Causes any child game objects to perform the following animation request (any animations based on the command that they respond too)
    /// </summary>
    public static AnimationRequest SendAnimationCommand(this GameObject gameObject, AnimationCommand command)
    {
        // The request carries type Any with a null category and subtag, so if nothing accepts it,
        // the Any case below leaves the object's active state untouched.
        return SendAnimationRequest(
            gameObject,
            new AnimationRequest(command, AnimationType.Any, null, null));
    }

    /// <summary>
    /// Passes the componentsOnGivenObjectOnly flag through unchanged to the GameObject overload.
    /// </summary>
    public static AnimationRequest SendAnimationRequest(this Component component, AnimationRequest request, bool componentsOnGivenObjectOnly = false)
    {
        return component.gameObject.SendAnimationRequest(request, componentsOnGivenObjectOnly);
    }
    /// <summary>
    /// Causes every GTAnimateRoot in the child objects (or if componentsOnGivenObjectOnly = true then only those on the given gameObject itself)
    /// to run the request if it responds to it
    /// </summary>
    /// <param name="gameObject"> gameObject can contain 0 or many GTAnimateRoot components (and by association GTAnimateBase components)</param>
    /// <param name="request"> the animation request we want</param>
    /// <param name="componentsOnGivenObjectOnly"> if true we only search for GTAnimateRoot (and GTAnimateBase) components on the given game object.
    /// If false we search for the components in any of the children objects. This parameter should ideally be false if we are activating a
    /// transition animation on a gameobject because it could contain a hidden behaviour. If we are activating a part of a transition animation that
    /// the gameobject is the root of then there it should be true </param>
    public static AnimationRequest SendAnimationRequest(this GameObject gameObject, AnimationRequest request, bool componentsOnGivenObjectOnly = false)
    {
        // GetComponentsInChildren also returns roots on gameObject itself, so the false branch
        // finds every root the true branch would, plus those on descendants.
        var roots = componentsOnGivenObjectOnly ? gameObject.GetComponents<GTAnimateRoot>() : gameObject.GetComponentsInChildren<GTAnimateRoot>();

        // Stays false for an empty roots array, so an object with no roots falls into the fallback
        // below.
        bool sentAnimationAnywhere = false;
        for (int i = 0; i < roots.Length; i++)
        {
            // Because compound |= on bool does not short-circuit, every root is still offered the
            // request after one has accepted it. Rewriting this with || would stop queuing at the
            // first acceptance.
            sentAnimationAnywhere |= roots[i].QueueAnimationRequest(request);
        }

        if (!sentAnimationAnywhere || roots == null)
        {
            //none of the animate roots replied
            //[protection for not playing anything meaning that we can't disable the object]
            switch (request.type)
            {
                // For regular and Any requests, the object's active state is left as it is.
                case AnimationType.RegularAnimation:
                case AnimationType.Any:
                    //nothing we can do...
                    break;
                case AnimationType.TransitionIn:
                    // The object ends up active only for PlayAnimation or PauseAnimationAtEnd. For
                    // example, PlayTransitionIn on an object with no accepting roots simply
                    // activates it, while AnticipateTransitionIn or StopTransitionIn deactivates
                    // it.
                    gameObject.SetActive(request.command == AnimationCommand.PauseAnimationAtEnd || request.command == AnimationCommand.PlayAnimation);
                    break;
                case AnimationType.TransitionOut:
                    // This mirrors the TransitionIn case: PauseAnimationAtStart or StopAnimation
                    // leave the object active, while an unaccepted PlayTransitionOut or
                    // EndTransitionOut deactivates it at once.
                    gameObject.SetActive(request.command == AnimationCommand.PauseAnimationAtStart || request.command == AnimationCommand.StopAnimation);
                    break;
            }
        }

        // Runs after the SetActive above, so anything _OnAnimationUnreceived reaches sees the
        // object's final active state.
        if (!sentAnimationAnywhere) request._OnAnimationUnreceived();
        // The same instance that was passed in is returned, including when no root accepted it.
        return request;
    }

    public static AnimationRequest PlayTransitionIn(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.PlayTransitionIn(animationsWithCategory, subtag);
    }
    /// <summary>
    /// With no arguments, the category stays null and the subtag is the empty string; both go into
    /// the request unchanged.
    /// </summary>
    public static AnimationRequest PlayTransitionIn(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.PlayAnimations(AnimationType.TransitionIn, animationsWithCategory, subtag);
    }

    public static AnimationRequest PlayTransitionOut(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.PlayTransitionOut(animationsWithCategory, subtag);
    }
    public static AnimationRequest PlayTransitionOut(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.PlayAnimations(AnimationType.TransitionOut, animationsWithCategory, subtag);
    }

    public static AnimationRequest PlayAnimations(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.PlayAnimations(animationsWithCategory, subtag);
    }
    /// <summary>
    /// Overloads without an AnimationType default to RegularAnimation, so when nothing accepts them
    /// they never change the active state.
    /// </summary>
    public static AnimationRequest PlayAnimations(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.PlayAnimations(AnimationType.RegularAnimation, animationsWithCategory, subtag);
    }
    public static AnimationRequest PlayAnimations(this Component component, AnimationType animationType, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.PlayAnimations(animationType, animationsWithCategory, subtag);
    }
    public static AnimationRequest PlayAnimations(this GameObject gameObject, AnimationType animationType, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        // Every Play helper ends here with command PlayAnimation. It searches descendants because
        // componentsOnGivenObjectOnly keeps its default of false.
        return gameObject.SendAnimationRequest(
            new AnimationRequest(AnimationCommand.PlayAnimation, animationType, animationsWithCategory, subtag));
    }

    public static AnimationRequest AnticipateTransitionIn(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.AnticipateTransitionIn(animationsWithCategory, subtag);
    }
    /// <summary>
    /// Both transition Anticipate helpers only choose the type; the command is set in the overload
    /// below.
    /// </summary>
    public static AnimationRequest AnticipateTransitionIn(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.AnticipateAnimations(AnimationType.TransitionIn, animationsWithCategory, subtag);
    }

    public static AnimationRequest AnticipateTransitionOut(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.AnticipateTransitionOut(animationsWithCategory, subtag);
    }
    public static AnimationRequest AnticipateTransitionOut(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.AnticipateAnimations(AnimationType.TransitionOut, animationsWithCategory, subtag);
    }

    public static AnimationRequest AnticipateAnimations(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.AnticipateAnimations(animationsWithCategory, subtag);
    }
    public static AnimationRequest AnticipateAnimations(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.AnticipateAnimations(AnimationType.RegularAnimation, animationsWithCategory, subtag);
    }
    public static AnimationRequest AnticipateAnimations(this Component component, AnimationType animationType, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.AnticipateAnimations(animationType, animationsWithCategory, subtag);
    }
    public static AnimationRequest AnticipateAnimations(this GameObject gameObject, AnimationType animationType, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        // Anticipate helpers send PauseAnimationAtStart. If no root accepts one, an
        // AnticipateTransitionOut keeps the object active and an AnticipateTransitionIn
        // deactivates it.
        return gameObject.SendAnimationRequest(
            new AnimationRequest(AnimationCommand.PauseAnimationAtStart, animationType, animationsWithCategory, subtag));
    }

    public static AnimationRequest EndTransitionIn(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.EndTransitionIn(animationsWithCategory, subtag);
    }
    public static AnimationRequest EndTransitionIn(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.EndAnimations(AnimationType.TransitionIn, animationsWithCategory, subtag);
    }

    public static AnimationRequest EndTransitionOut(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.EndTransitionOut(animationsWithCategory, subtag);
    }
    public static AnimationRequest EndTransitionOut(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.EndAnimations(AnimationType.TransitionOut, animationsWithCategory, subtag);
    }

    public static AnimationRequest EndAnimations(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.EndAnimations(animationsWithCategory, subtag);
    }
    /// <summary>
    /// Like the Play and Anticipate families, the overloads without a type route to
    /// RegularAnimation.
    /// </summary>
    public static AnimationRequest EndAnimations(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.EndAnimations(AnimationType.RegularAnimation, animationsWithCategory, subtag);
    }
    public static AnimationRequest EndAnimations(this Component component, AnimationType animationType, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.EndAnimations(animationType, animationsWithCategory, subtag);
    }
    public static AnimationRequest EndAnimations(this GameObject gameObject, AnimationType animationType, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        // End helpers send PauseAnimationAtEnd. If nobody accepts one, an EndTransitionIn leaves
        // the object active and an EndTransitionOut deactivates it.
        return gameObject.SendAnimationRequest(
            new AnimationRequest(AnimationCommand.PauseAnimationAtEnd, animationType, animationsWithCategory, subtag));
    }

    public static AnimationRequest StopTransitionIn(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.StopTransitionIn(animationsWithCategory, subtag);
    }
    public static AnimationRequest StopTransitionIn(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.StopAnimations(AnimationType.TransitionIn, animationsWithCategory, subtag);
    }

    public static AnimationRequest StopTransitionOut(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.StopTransitionOut(animationsWithCategory, subtag);
    }
    public static AnimationRequest StopTransitionOut(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.StopAnimations(AnimationType.TransitionOut, animationsWithCategory, subtag);
    }

    public static AnimationRequest StopAnimations(this Component component, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.StopAnimations(animationsWithCategory, subtag);
    }
    /// <summary>
    /// Like the other families, the overloads without a type route to RegularAnimation.
    /// </summary>
    public static AnimationRequest StopAnimations(this GameObject gameObject, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return gameObject.StopAnimations(AnimationType.RegularAnimation, animationsWithCategory, subtag);
    }
    public static AnimationRequest StopAnimations(this Component component, AnimationType animationType, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        return component.gameObject.StopAnimations(animationType, animationsWithCategory, subtag);
    }
    public static AnimationRequest StopAnimations(this GameObject gameObject, AnimationType animationType, GTAnimationCategoryDefinition animationsWithCategory = null, string subtag = "")
    {
        // Stop helpers send StopAnimation. If nobody accepts one, StopTransitionIn deactivates the
        // object and StopTransitionOut activates it.
        return gameObject.SendAnimationRequest(
            new AnimationRequest(AnimationCommand.StopAnimation, animationType, animationsWithCategory, subtag));
    }
}
