/*
 * Runs a singleton that finds all screen, overlay and variable assets and the screen and overlay
 * canvases in loaded scenes, and then moves between screens through a chain of checks. Each
 * navigation request creates a NavigationProcessor. The processor asks the target screen
 * definition and then every registered checker whether the move is blocked, redirected or must
 * wait on popups. Only when every check passes does it call back into ShowScreen, which swaps
 * canvases, fires the screen callbacks and navigation listeners, and re-evaluates overlays.
 * Variable changes are collected into one notification per frame, sent in LateUpdate, and this
 * component also receives that notification so it can open or close overlays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GTNavigation : GTSingletonBehaviour<GTNavigation>, IGTOnAnyNavigationVariableChangedListener {
    //dictionaries
    private readonly Dictionary<string, GTNavigationVariableRoot> variableDefinitions = new Dictionary<string, GTNavigationVariableRoot>();

    private readonly List<GTScreenDefinition>   screenDefinitions  = new List<GTScreenDefinition>();
    private readonly List<GTOverlayDefinition>  overlayDefinitions = new List<GTOverlayDefinition>();
    /// <summary>
    /// Holds only canvases that exist in a loaded scene, one per definition; Dictionary.Add throws
    /// if a second screen canvas with the same definition is added.
    /// </summary>
    private readonly Dictionary<GTScreenDefinition, GTScreenCanvas> screenCanvases = new Dictionary<GTScreenDefinition, GTScreenCanvas>();
    /// <summary>
    /// Filled from overlay canvases grouped by definition, so at most one canvas is stored for each
    /// definition.
    /// </summary>
    private readonly Dictionary<GTOverlayDefinition, GTOverlayCanvas> overlayCanvases = new Dictionary<GTOverlayDefinition, GTOverlayCanvas>();

    //listeners
    private HashSet<IGTNavigationAllowedChecker> isNavigationAllowedCheckers = new HashSet<IGTNavigationAllowedChecker>();

    private HashSet<IGTOnNavigatedListener>
        onNavigated = new HashSet<IGTOnNavigatedListener>();

    private HashSet<IGTOnOverlayShownListener>
        onOverlayShown = new HashSet<IGTOnOverlayShownListener>();

    private HashSet<IGTOnAnyNavigationVariableChangedListener>
        onAnyVariableChanged = new HashSet<IGTOnAnyNavigationVariableChangedListener>();

    //stacks for back and forward button
    private Stack<GTScreenDefinition> backStack    = new Stack<GTScreenDefinition>();
    /// <summary>
    /// Cleared each time a screen change goes through the public NavigateToScreen, whether or not
    /// the screen was actually shown.
    /// </summary>
    private Stack<GTScreenDefinition> forwardStack = new Stack<GTScreenDefinition>();

    //variables
    private GTScreenDefinition           currentScreen;
    /// <summary>
    /// The only processor that may still show a screen; each new request cancels it and replaces
    /// it.
    /// </summary>
    private NavigationProcessor          currentProcessor;
    /// <summary>
    /// Static so the nested NavigationProcessor can read it; when true, every new check object
    /// ignores blocks, but redirects and popups still apply.
    /// </summary>
    private static bool                  allowAllScreenTransitions;
    /// <summary>
    /// Set by any variable change and cleared in LateUpdate, so three variables changing in one
    /// frame produce a single notification.
    /// </summary>
    private bool                         anyVariableChangedThisFrame;

    [Header("Start Screen")]
    public GTScreenDefinition startScreen;

    [Header("Cheat")]
    public GTCommandDefinition allowAllScreenTransitionsCommand;

    [Header("Settings")] 
    public bool backForwardButtonsEnabled = true;

    [Header("References")] 
    public GTAnimationCategoryDefinition animationCategory;

    /// <summary>
    /// Does nothing outside play mode. Otherwise it collects assets and scene canvases and
    /// registers hooks, then initializes variables, screen definitions, overlay canvases and screen
    /// canvases, in that order.
    /// </summary>
    protected override void OnSingletonInitialize() {
        //only initialize while the game is playing
        if (!Application.isPlaying) {
            return;
        }

        //listen for any variable change
        AddOnAnyVariableChangedListener(this);
        
        //find all screen definitions
        var screens = GTResources.FindObjectsOfTypeAll<GTScreenDefinition>();
        screenDefinitions.AddRange(screens);

        //find all overlay definitions
        var overlays = GTResources.FindObjectsOfTypeAll<GTOverlayDefinition>();
        overlayDefinitions.AddRange(overlays);

        //add hook for all overlays
        overlays.ForEach(i => {
            // Each overlay definition's open and close events reach the onOverlayShown listeners
            // with true or false.
            i.onOpen.AddListener(() => OnOverlayShown(i, true));
            i.onClose.AddListener(() => OnOverlayShown(i, false));
        });

        //find all screen canvases in the loaded scenes
        var screenCanvasesInScenes = GTResources.FindObjectsOfTypeAll<GTScreenCanvas>();
        screenCanvasesInScenes.ForEachItem(canvas => {
            // Only canvases for which ExistsObjectInScene holds are registered; a canvas without a
            // definition is logged and skipped.
            if (GTHierarchy.ExistsObjectInScene(canvas)) {
                if (canvas.definition == null) {
                    Debug.LogError($"Screen canvas {canvas} is missing a definition");
                    return;
                }
                screenCanvases.Add(canvas.definition, canvas);
            }
        });

        //find all overlay canvases in the loaded scenes
        //some idiot might create multiple overlays using the same definition
        //in that case we need to warn him and ignore all but one of the overlays
        var groups = GTResources.FindObjectsOfTypeAll<GTOverlayCanvas>().Where(c => GTHierarchy.ExistsObjectInScene(c)).GroupBy(c => c.definition);
        // If three canvases share one definition, a warning lists all three names and only the
        // first is kept.
        var overlayCanvasesInScenes = groups.Select((IGrouping<GTOverlayDefinition, GTOverlayCanvas> g) => {
            if (g.Count() > 1) {
                Debug.LogWarning($"Multiple overlays using overlay definition {g.First().definition?.name}. Using the first one of: {string.Join(", ", g.Select((GTOverlayCanvas c) => c.name).ToList())}");
            }
            return g.First();
        });
        overlayCanvasesInScenes.ForEach(canvas => {
            if (GTHierarchy.ExistsObjectInScene(canvas)) {
                if (canvas.definition == null) {
                    Debug.LogError($"Overlay canvas {canvas} is missing a definition");
                    return;
                }
                overlayCanvases.Add(canvas.definition, canvas);
            }
        });

        //find all variable definitions and add listeners to them
        var variableRoots = GTResources.FindObjectsOfTypeAll<GTNavigationVariableRoot>();
        variableRoots.ForEachItem(variable => {
            // ' Coins' and 'Coins' both map to the key 'Coins'; the asset found second is logged
            // as a duplicate and gets no change listener.
            var nameOfVariable = variable.variableName.Trim();
            if (!variableDefinitions.ContainsKey(nameOfVariable)) {
                variable.AddOnChangeListener(OnVariableChanged);
                variableDefinitions.Add(nameOfVariable, variable);
            } else {
                var existingVariable = variableDefinitions[nameOfVariable];
                Debug.LogError($"Variable with name '{nameOfVariable}' already exists with asset name {existingVariable.name}, ignoring asset with name {variable.name}");
            }
        });

        //initialize all variable definitions
        variableDefinitions.ForEachItem(vd => vd.Initialize());

        //initialize all screen definitions
        screenDefinitions.ForEachItem(sd => sd.Initialize());

        //initialize all overlay canvases
        overlayCanvases.ForEachItem(i => i.Initialize());

        //initialize all screen canvases
        screenCanvases.ForEachItem(i => i.Initialize());

        //hook cheat commands
        allowAllScreenTransitionsCommand.AddOnExecuteListener(ToggleAllowAllScreenTransitions);
    }

    public IReadOnlyCollection<GTScreenDefinition> GetAllScreenDefinitions() {
        return screenDefinitions.AsReadOnly();
    }

    public List<GTOverlayCanvas> GetAllOverlays() {
        return overlayCanvases.Values.ToList();
    }

    /// <summary>
    /// The flag is read when a processor sets its target, so the toggle affects requests made
    /// afterwards, including their redirects.
    /// </summary>
    private void ToggleAllowAllScreenTransitions() {
        allowAllScreenTransitions = !allowAllScreenTransitions;
    }

    private void Start() {
        //if we have a start screen, then navigate to it
        if (startScreen != null) {
            // The start screen goes through the same checks as any other navigation, so it can be
            // blocked, redirected or delayed by popups.
            NavigateToScreen(startScreen, NavigationTriggerCause.FLOW);
        }
    }

    public GTScreenDefinition GetCurrentScreen() {
        return currentScreen;
    }

    public bool IsCurrentScreen(GTScreenDefinition checkScreen) {
        return currentScreen == checkScreen;
    }

    public void AddNavigationAllowedChecker(IGTNavigationAllowedChecker isNavigationAllowedChecker) {
        isNavigationAllowedCheckers.AddUnique(isNavigationAllowedChecker);
    }

    public void RemoveNavigationAllowedChecker(IGTNavigationAllowedChecker isNavigationAllowedChecker) {
        isNavigationAllowedCheckers.RemoveIfContains(isNavigationAllowedChecker);
    }

    public void AddOnNavigatedListener(IGTOnNavigatedListener onNavigatedListener) {
        onNavigated.AddUnique(onNavigatedListener);
    }

    public void RemoveOnNavigatedListener(IGTOnNavigatedListener onNavigatedListener) {
        onNavigated.RemoveIfContains(onNavigatedListener);
    }

    public void AddOnOverlayShownListener(IGTOnOverlayShownListener onOverlayShownListener) {
        onOverlayShown.AddUnique(onOverlayShownListener);
    }

    public void RemoveOnOverlayShownListener(IGTOnOverlayShownListener onOverlayShownListener) {
        onOverlayShown.RemoveIfContains(onOverlayShownListener);
    }

    public void AddOnAnyVariableChangedListener(IGTOnAnyNavigationVariableChangedListener onAnyVariableChangedListener) {
        onAnyVariableChanged.AddUnique(onAnyVariableChangedListener);
    }

    public void RemoveOnAnyVariableChangedListener(IGTOnAnyNavigationVariableChangedListener onAnyVariableChangedListener) {
        onAnyVariableChanged.RemoveIfContains(onAnyVariableChangedListener);
    }
    
    private void OnOverlayShown(GTOverlayDefinition overlayDefinition, bool status) {
        onOverlayShown.ForEach(listener => listener.OnOverlayShown(overlayDefinition, status));
    }

    private void OnVariableChanged(GTNavigationVariableRoot variable) {
        anyVariableChangedThisFrame = true;
    }

    /// <summary>
    /// Returns early when the buttons are disabled; the forward mouse button is polled only when no
    /// back input was seen this frame.
    /// </summary>
    private void Update() {
        //update back/forward button state
        if (!backForwardButtonsEnabled) return;

        var backPressed = GTInput.OnBackKeyboardShortcut() || GTInput.OnMouseBackButton();
        if (!backPressed) {
            GTInput.OnMouseForwardButton();
        }
    }

    private void LateUpdate() {
        // At most one notification per frame, sent after the variable changes of that frame have
        // been made.
        if (anyVariableChangedThisFrame) {
            onAnyVariableChanged.ForEach(l => l.OnAnyNavigationVariableChanged());
            anyVariableChangedThisFrame = false;
        }
    }

    /// <summary>
    /// First offers the automatic overlays a chance to open, then closes any overlay that is no
    /// longer allowed; both steps are animated.
    /// </summary>
    public void OnAnyNavigationVariableChanged() {
        //check overlay opened status
        CheckIfOverlaysCanBeOpenedAutomatically();
        CheckIfOverlaysShouldBeClosed();
    }
    
    /// <summary>
    /// Only overlays marked opensAutomatically are offered; OpenIfPossible decides whether the
    /// overlay really opens.
    /// </summary>
    private void CheckIfOverlaysCanBeOpenedAutomatically(bool animatedTransition = true) {
        overlayCanvases.ForEach((overlayDefinition, overlayCanvas) => {
            if (overlayDefinition.opensAutomatically) {
                overlayCanvas.OpenIfPossible(this, animatedTransition);
            }
        });
    }

    /// <summary>
    /// Every overlay canvas is asked, whether it opens automatically or not.
    /// </summary>
    private void CheckIfOverlaysShouldBeClosed(bool animatedTransition = true) {
        overlayCanvases.ForEach((overlayDefinition, overlayCanvas) => { 
            overlayCanvas.CloseIfDisallowed(this, animatedTransition);
        });
    }

    /// <summary>
    /// Returns false, leaving currentScreen unchanged, when the target is null or when the canvas
    /// for the current or the target screen is missing.
    /// </summary>
    private bool ShowScreen(GTScreenDefinition screen) {
        //if we don't have a screen to navigate to, then don't navigate
        if (screen == null) {
            Debug.LogError("Can't navigate to a null screen");
            return false;
        }

        GTBaseCanvas oldScreen = null;

        if (currentScreen != null) {
            //when a screen is the first screen, then there is no old canvas
            //for this we don't dd a canvas to the old screen canvases dictionary
            //therefore we end up with currentScreenCanvas being null and don't need 
            //to hide this non-existing old screen canvas
            oldScreen = screenCanvases.GetOrDefault(currentScreen, null);
            if (oldScreen == null) {
                Debug.LogError($"Could not find canvas for current screen definition {screen}");
                return false;
            }
        }

        //find the new screen canvas
        GTBaseCanvas targetScreen = screenCanvases.GetOrDefault(screen, null);
        if (targetScreen == null) {
            Debug.LogError($"Could not find canvas for target screen definition {screen}");
            return false;
        }

        // Animation is skipped only for the first screen: with no current screen there is no old
        // canvas, so the first screen and its overlay changes appear at once.
        var useAnimation = oldScreen != null;

        //update stored current screen
        var previousCurrentScreen = currentScreen;
        // currentScreen already points to the new screen while the canvases, callbacks and overlay
        // checks run below.
        currentScreen = screen;

        //process canvases
        
        //show the new screen
        targetScreen.OpenIfPossible(this, useAnimation);
        if (oldScreen != null) {
            oldScreen.OpenIfPossible(this, true);
        }

        //call previous and next screen callbacks
        previousCurrentScreen?.OnTransitionedTo(currentScreen);
        currentScreen.OnTransitionedFrom(previousCurrentScreen);

        //send out on navigation event
        onNavigated.ForEach(listener => listener.OnNavigated(previousCurrentScreen, currentScreen));

        //check overlay opened status
        CheckIfOverlaysCanBeOpenedAutomatically(useAnimation);
        CheckIfOverlaysShouldBeClosed(useAnimation);
        
        return true;
    }

    /// <summary>
    /// Cancels the running processor first, so a popup chain it left pending can no longer show its
    /// screen. It then returns the new processor's immediate outcome; POPUP means the screen is
    /// shown only after the popups are accepted.
    /// </summary>
    private NavigationCheckValue NavigateToScreen(GTScreenDefinition screen, NavigationTriggerCause navigationTriggeredBy, System.Action<GTScreenDefinition> showScreen) {
        currentProcessor?.Cancel();
        currentProcessor = new NavigationProcessor(currentScreen, screen, navigationTriggeredBy, showScreen);

        return currentProcessor.Run();
    }

    public void NavigateToScreenByButton(GTScreenDefinition screen) {
        NavigateToScreen(screen, NavigationTriggerCause.BUTTON_PRESS);
    }

    public NavigationCheckValue NavigateToScreen(GTScreenDefinition screen, NavigationTriggerCause navigationTriggeredBy) {
        // The callback may run well after this call if popups are pending, so from is read when
        // the screen is about to change, not at request time.
        return NavigateToScreen(screen, navigationTriggeredBy, targetScreen => {
            var from = currentScreen;

            if (ShowScreen(targetScreen)) {
                // The previous screen is pushed only when ShowScreen succeeded and a screen was
                // showing; the forward stack is cleared even when ShowScreen failed.
                if (from != null) {
                    backStack.Push(from);
                }
            }

            forwardStack.Clear();
        });
    }

    public bool ShowOverlay(GTOverlayDefinition overlayDefinition, bool animated = true) {
        // The indexer throws KeyNotFoundException for a definition with no scene canvas;
        // IsOverlayOpened and CloseOverlay behave the same way.
        return overlayCanvases[overlayDefinition].OpenIfPossible(this, animated);
    }

    public bool IsOverlayOpened(GTOverlayDefinition overlayDefinition) {
        return overlayCanvases[overlayDefinition].IsOpen();
    }

    public void CloseOverlay(GTOverlayDefinition overlayDefinition, bool animated = true) {
        overlayCanvases[overlayDefinition].CloseOverlay(animated);
    }

    //details
    private class NavigationProcessor {
        /// <summary>
        /// Pooled list of targets already left through redirects, used to detect loops; it stays
        /// null until the first redirect.
        /// </summary>
        private List<GTScreenDefinition> redirectHistory;
        private readonly GTScreenDefinition currentScreen;
        private GTScreenDefinition targetScreen;
        private readonly NavigationTriggerCause triggeredBy;
        private readonly System.Action<GTScreenDefinition> showScreen;
        private bool done;
        private bool canceled;
        /// <summary>
        /// Check object for the current target; a new one is built on every redirect.
        /// </summary>
        private RunningNavigationCheckObject result;

        public NavigationProcessor(
            GTScreenDefinition currentScreen,
            GTScreenDefinition targetScreen,
            NavigationTriggerCause triggeredBy,
            System.Action<GTScreenDefinition> showScreen
        ) {
            this.currentScreen = currentScreen;
            this.triggeredBy = triggeredBy;
            this.showScreen = showScreen;

            SetTargetScreen(targetScreen);
        }

        /// <summary>
        /// Resets the flags and builds a new check object for the target. On a redirect the old
        /// target is recorded first. Starting at A, a redirect to B records A; a redirect back to A
        /// then finds A in the history, blocks the old check object and returns false.
        /// </summary>
        private bool SetTargetScreen(GTScreenDefinition targetScreen) {
            done = false;
            canceled = false;

            // The old check object's popup list is returned to the pool before that object is
            // replaced.
            result?.CleanUp();

            if (this.targetScreen != null) {
                ListPool.GetEmptyListIfNull(ref redirectHistory);
                if (redirectHistory.Contains(targetScreen)) {
                    result.Block("Can't perform redirect, because we detected a redirect loop!");
                    return false;
                }

                redirectHistory.Add(this.targetScreen);
            }

            this.targetScreen = targetScreen;
            result = new RunningNavigationCheckObject(currentScreen, targetScreen, triggeredBy);

            if (allowAllScreenTransitions) {
                result.IgnoreBlocking();
            }

            return true;
        }

        /// <summary>
        /// Runs all the checks again for the new target; a detected loop reports BLOCKED.
        /// </summary>
        private NavigationCheckValue RedirectTo(GTScreenDefinition newTargetScreen) {
            if (SetTargetScreen(newTargetScreen)) {
                return Run();
            }

            return NavigationCheckValue.BLOCKED;
        }

        /// <summary>
        /// Checks run in this order: the target screen's own conditions, then each checker in
        /// isNavigationAllowedCheckers, and the first block or redirect ends the pass. Popups are
        /// handled only after every check has passed, and then the return value is POPUP even
        /// though the screen may still be shown later.
        /// </summary>
        public NavigationCheckValue Run() {
            //gather all navigation scriptable object checks
            targetScreen.EvaluateTransitionToScreen(currentScreen, result);
            if (result.IsBlocked()) {
                OnNavigationBlocked();
                return NavigationCheckValue.BLOCKED;
            }

            if (result.IsRedirect()) {
                return RedirectTo(result.redirectToScreen);
            }

            //gather all extra checks from other scripts
            foreach (var isNavigationAllowed in I.isNavigationAllowedCheckers) {
                isNavigationAllowed.EvaluateTransitionAllowed(result);
                if (result.IsBlocked()) {
                    OnNavigationBlocked();
                    return NavigationCheckValue.BLOCKED;
                }

                if (result.IsRedirect()) {
                    return RedirectTo(result.redirectToScreen);
                }
            }

            if (result.HasPopup()) {
                ProcessNextNavigationPopup();
                return NavigationCheckValue.POPUP;
            }

            OnNavigationAllowed();
            return NavigationCheckValue.ALLOWED;
        }

        /// <summary>
        /// Sets canceled before cleaning up, so any popup accept that arrives later stops at
        /// Invariant.
        /// </summary>
        public void Cancel() {
            canceled = true;
            CleanUp();
        }

        public bool IsDone() {
            return done;
        }

        /// <summary>
        /// Gate for every step that could still act: a canceled processor logs a warning and does
        /// nothing.
        /// </summary>
        private bool Invariant() {
            if (this.canceled) {
                Debug.LogWarning($"Can't navigate to screen {targetScreen?.name} from {currentScreen?.name} triggered by {triggeredBy}, as it was canceled.");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Shows one popup at a time and registers itself as that popup's accept handler, so
        /// accepting the last popup leads to OnNavigationAllowed; a popup that is never accepted
        /// means the screen is never shown.
        /// </summary>
        private void ProcessNextNavigationPopup() {
            if (!Invariant()) {
                return;
            }

            if (!result.HasPopup()) {
                OnNavigationAllowed();
                return;
            }

            var popup = result.PopPopup();
            popup.AddOnAccept(ProcessNextNavigationPopup);
            popup.Show();
        }

        private void OnNavigationAllowed() {
            if (!Invariant()) {
                return;
            }

            // The screen is shown before done is set, so a failure in the callback leaves done
            // false.
            showScreen.Invoke(targetScreen);
            done = true;
        }

        private void OnNavigationBlocked() {
            if (!Invariant()) {
                return;
            }

            done = true;
        }

        /// <summary>
        /// Returns the redirect history to the pool and releases the current check object's popup
        /// list.
        /// </summary>
        public void CleanUp() {
            ListPool.Put(ref redirectHistory);

            result?.CleanUp();
        }
    }
}
