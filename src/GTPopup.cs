using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameToolkit.Localization;

/// <summary>
/// A singleton that controls creation and progression of pop-up windows, see <see cref="Setup"/>
/// </summary>
public class GTPopup : GTSingletonBehaviour<GTPopup>, IGTNavigationAllowedChecker
{

    [Header("References")]
    /// <summary>
    /// the base of the popup that exists in canvas space; used to instantiate new <see cref="popupWindowPrefab"/> from
    /// </summary>
    public Transform popupBase = null;

    /// <summary>
    /// the prefab to instantiate for new popup windows; they share the same form shape and all have a service for its behaviour
    /// </summary>
    public GTPopupWindow popupWindowPrefab = null;

    /// <summary>
    /// the shared icon that is shown on a <see cref="PopupType.NOTIFY"/> <see cref="Setup.type"/> popup; null for no icon
    /// </summary>
    public Sprite notificationIcon = null;
    
    /// <summary>
    /// the shared icon that is shown on a <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup; null for no icon
    /// </summary>
    public Sprite confirmIcon = null;
    
    /// <summary>
    /// the shared icon that is shown on a <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup; null for no icon
    /// </summary>
    public Sprite promptIcon = null;
    
    /// <summary>
    /// the shared icon that is shown on a <see cref="PopupType.WARNING"/> <see cref="Setup.type"/> popup; null for no icon
    /// </summary>
    public Sprite warningIcon = null;
    
    /// <summary>
    /// the shared icon that is shown on a <see cref="PopupType.ERROR"/> <see cref="Setup.type"/> popup; null for no icon
    /// </summary>
    public Sprite errorIcon = null;
    
    [Header("Localization")]
    /// <summary>
    /// the default text of a cancel/close button
    /// </summary>
    public LocalizedText cancelButtonText;
    
    /// <summary>
    /// the default text of an accept/ok button
    /// </summary>
    public LocalizedText acceptButtonText;
    
    /// <summary>
    /// the default text of a submit button
    /// </summary>
    public LocalizedText submitButtonText;
    
    /// <summary>
    /// the default text of a close button
    /// </summary>
    public LocalizedText closeButtonText;
    
    /// <summary>
    /// the title of a <see cref="PopupType.ERROR"/> <see cref="Setup.type"/> popup if no title was passed along
    /// </summary>
    public LocalizedText errorTitle;
    
    /// <summary>
    /// the title of a <see cref="PopupType.WARNING"/> <see cref="Setup.type"/> popup if no title was passed along
    /// </summary>
    public LocalizedText warningTitle;
    
    /// <summary>
    /// the title of a <see cref="PopupType.NOTIFY"/> <see cref="Setup.type"/> popup if no title was passed along
    /// </summary>
    public LocalizedText notificationTitle;
    
    /// <summary>
    /// the title of a <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup if no title was passed along
    /// </summary>
    public LocalizedText confirmTitle;
    
    /// <summary>
    /// the message of a delete confirmation <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup if no message was passed along
    /// </summary>
    public LocalizedText confirmDeleteDescription;
    
    /// <summary>
    /// the title of an unsaved changes confirmation <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup if no title was passed along
    /// </summary>
    [Space(10)]
    public LocalizedText titleUnsavedChanges;
    
    /// <summary>
    /// the message of an unsaved changes confirmation <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup if no message was passed along
    /// </summary>
    public LocalizedText descriptionUnsavedChanges;
    
    /// <summary>
    /// the text on the 'closing' button of an unsaved confirmation
    /// </summary>
    public LocalizedText labelKeepAndStay;
    
    /// <summary>
    /// the text on the 'accepting' button of an unsaved confirmation
    /// </summary>
    public LocalizedText labelDiscardAndContinue;
    
    
    // All current in-progress popups
    private static Stack<Setup> popupsShowing = new Stack<Setup>();

    [Header("Test")]
    [Buttons(new string[] { "Test", "PopupTest" })]
    public ButtonsContainer test;

    protected override void OnSingletonInitialize()
    {
        GTSingletonBehaviour<GTNavigation>.I.AddNavigationAllowedChecker(this);
    }

    public void EvaluateTransitionAllowed(RunningNavigationCheckObject objectToWriteTo)
    {
        if (GTPopup.IsPopupActive())
        {
            objectToWriteTo.Block("A popup is active, so navigation is blocked");
        }
    }

    /// <summary>
    /// Whether a popup is active
    /// </summary>
    /// <returns></returns>
    public static bool IsPopupActive()
    {
        return popupsShowing.Count > 0;
    }

    private static void PushPopup(Setup popupSetup)
    {
        popupsShowing.Push(popupSetup);
    }

    private static void PopPopup()
    {
        popupsShowing.Pop();
    }

    public Sprite GetIcon(PopupType type)
    {
        switch (type)
        {
            case PopupType.CONFIRM: return confirmIcon;
            case PopupType.PROMPT: return promptIcon;
            case PopupType.WARNING: return warningIcon;
            case PopupType.ERROR: return errorIcon;
            default: return notificationIcon;
        }
    }

	public void PopupTest()
	{
		GTPopup.MakeNotificationPopup("Bliep1", "bloep1", () => { Debug.Log("Closed notifiation"); }).Show();
		GTPopup.MakeWarningPopup("Bliep2", "bloep2", () => { Debug.Log("Closed warning"); })	.Show();
		GTPopup.MakeErrorPopup	("Bliep3", "bloep3", () => { Debug.Log("Closed error"); })		.Show();
		GTPopup.MakeConfirmPopup("Bliep4", "Would you bloep4?", () => { Debug.Log("Accepted!"); }, () => { Debug.Log("Denied!"); })	.Show();
		GTPopup.MakeConfirmPopup("Bliep4", "Would you bloep4?", () => { Debug.Log("Accepted!"); }, () => { Debug.Log("Denied!"); })	.Show();
		GTPopup.Setup prompt1 = GTPopup.MakePromptPopup("Bliep5", "Would you fill in the data below please", (data) => { Debug.Log(data); }, () => { Debug.Log("Canceled"); })	;
		prompt1.formHelper.AddTextField("Some bloop", "a_variable");
		prompt1.Show();
		GTPopup.Setup prompt2 = GTPopup.MakePromptPopup("Bliep5", "Would you fill in the data below please", (data) => { Debug.Log(data); }, () => { Debug.Log("Canceled"); })	;
		prompt2.formHelper.AddTextField("Some bloop", "a_variable");
		prompt2.Show();
	}


    /// <summary>
    /// creates a <see cref="PopupType.NOTIFY"/> <see cref="Setup.type"/> popup
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeNotificationPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action onClose = null)
    {
        return ((TypeSetup)new Setup(title, message)).SetNotify(onClose);
    }

    /// <summary>
    /// creates a <see cref="PopupType.NOTIFY"/> <see cref="Setup.type"/> popup and immediately shows it
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowNotificationPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action onClose = null)
    {
        return MakeNotificationPopup(title, message, onClose).Show();
    }

    /// <summary>
    /// creates a <see cref="PopupType.NOTIFY"/> <see cref="Setup.type"/> popup with the default notification title
    /// </summary>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeNotificationPopup(GTFormattedLocalizedText message, Action onClose = null)
    {
        return ((TypeSetup)new Setup(I.notificationTitle, message)).SetNotify(onClose);
    }

    /// <summary>
    /// creates a <see cref="PopupType.NOTIFY"/> <see cref="Setup.type"/> popup with the default notification title and immediately shows it
    /// </summary>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowNotificationPopup(GTFormattedLocalizedText message, Action onClose = null)
    {
        return MakeNotificationPopup(message, onClose).Show();
    }
    
    
    /// <summary>
    /// creates a <see cref="PopupType.ERROR"/> <see cref="Setup.type"/> popup
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeErrorPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action onClose = null)
    {
        return ((TypeSetup)new Setup(title, message)).SetError(onClose);
    }

    /// <summary>
    /// creates a <see cref="PopupType.ERROR"/> <see cref="Setup.type"/> popup and immediately shows it
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowErrorPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action onClose = null)
    {
        return MakeErrorPopup(title, message, onClose).Show();
    }

    /// <summary>
    /// creates a <see cref="PopupType.ERROR"/> <see cref="Setup.type"/> popup with the default error title
    /// </summary>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeErrorPopup(GTFormattedLocalizedText message, Action onClose = null)
    {
        return ((TypeSetup)new Setup(I.errorTitle, message)).SetError(onClose);
    }

    /// <summary>
    /// creates a <see cref="PopupType.ERROR"/> <see cref="Setup.type"/> popup with the default error title and immediately shows it
    /// </summary>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowErrorPopup(GTFormattedLocalizedText message, Action onClose = null)
    {
        return MakeErrorPopup(message, onClose).Show();
    }
    
    
    /// <summary>
    /// creates a <see cref="PopupType.WARNING"/> <see cref="Setup.type"/> popup
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeWarningPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action onClose = null)
    {
        return ((TypeSetup)new Setup(title, message)).SetWarning(onClose);
    }

    /// <summary>
    /// creates a <see cref="PopupType.WARNING"/> <see cref="Setup.type"/> popup and immediately shows it
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowWarningPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action onClose = null)
    {
        return MakeWarningPopup(title, message, onClose).Show();
    }

    /// <summary>
    /// creates a <see cref="PopupType.WARNING"/> <see cref="Setup.type"/> popup with the default warning title
    /// </summary>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeWarningPopup(GTFormattedLocalizedText message, Action onClose = null)
    {
        return ((TypeSetup)new Setup(I.warningTitle, message)).SetWarning(onClose);
    }

    /// <summary>
    /// creates a <see cref="PopupType.WARNING"/> <see cref="Setup.type"/> popup with the default warning title and immediately shows it
    /// </summary>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onClose">called when the popup was closed</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowWarningPopup(GTFormattedLocalizedText message, Action onClose = null)
    {
        return MakeWarningPopup(message, onClose).Show();
    }
    
    
    /// <summary>
    /// creates a <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onPositive">called when the popup was closed by the accept/ok button</param>
    /// <param name="onNegative">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeConfirmPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action onPositive = null, Action onNegative = null)
    {
        return ((TypeSetup)new Setup(title, message)).SetConfirm(onNegative, onPositive);
    }

    /// <summary>
    /// creates a <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup and immediately shows it
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onPositive">called when the popup was closed by the accept/ok button</param>
    /// <param name="onNegative">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowConfirmPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action onPositive = null, Action onNegative = null)
    {
        return MakeConfirmPopup(title, message, onPositive, onNegative).Show();
    }

    /// <summary>
    /// creates a <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup with the default confirm title
    /// </summary>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onPositive">called when the popup was closed by the accept/ok button</param>
    /// <param name="onNegative">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeConfirmPopup(GTFormattedLocalizedText message, Action onPositive = null, Action onNegative = null)
    {
        return ((TypeSetup)new Setup(I.confirmTitle, message)).SetConfirm(onNegative, onPositive);
    }

    /// <summary>
    /// creates a <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup with the default confirm title and immediately shows it
    /// </summary>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onPositive">called when the popup was closed by the accept/ok button</param>
    /// <param name="onNegative">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowConfirmPopup(GTFormattedLocalizedText message, Action onPositive = null, Action onNegative = null)
    {
        return MakeConfirmPopup(message, onPositive, onNegative).Show();
    }


    /// <summary>
    /// creates a delete confirm <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup with the default confirm title and the default confirm delete description
    /// </summary>
    /// <param name="onPositive">called when the popup was closed by the accept/ok button</param>
    /// <param name="onNegative">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeConfirmDeletePopup(Action onPositive = null, Action onNegative = null)
    {
        return ((TypeSetup)new Setup(I.confirmTitle, I.confirmDeleteDescription)).SetConfirm(onNegative, onPositive);
    }

    /// <summary>
    /// creates a delete confirm <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup with the default confirm title and the default confirm delete description and immediately shows it
    /// </summary>
    /// <param name="onPositive">called when the popup was closed by the accept/ok button</param>
    /// <param name="onNegative">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowConfirmDeletePopup(Action onPositive = null, Action onNegative = null)
    {
        return MakeConfirmDeletePopup(onPositive, onNegative).Show();
    }
    
    
    /// <summary>
    /// creates an unsaved changes confirm <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup with the default unsaved changes title and the default unsaved changes description
    /// </summary>
    /// <param name="onPositive">called when the popup was closed by the accept/ok button</param>
    /// <param name="onNegative">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeConfirmDiscardChangesPopup(Action onPositive = null, Action onNegative = null)
    {
        var setup = MakeConfirmPopup(I.titleUnsavedChanges, I.descriptionUnsavedChanges, onPositive, onNegative);
        setup.OverrideNegativeButtonText(I.labelKeepAndStay);
        setup.OverridePositiveButtonText(I.labelDiscardAndContinue);
        return setup;

    }
    
    /// <summary>
    /// creates an unsaved changes confirm <see cref="PopupType.CONFIRM"/> <see cref="Setup.type"/> popup with the default unsaved changes title and the default unsaved changes description and immediately shows it
    /// </summary>
    /// <param name="onPositive">called when the popup was closed by the accept/ok button</param>
    /// <param name="onNegative">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowConfirmDiscardChangesPopup(Action onPositive = null, Action onNegative = null)
    {
        return MakeConfirmDiscardChangesPopup(onPositive, onNegative).Show();
    }

    
    
    /// <summary>
    /// creates a <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="verifier">function to verify whether the current form input data is valid to submit</param>
    /// <param name="onSubmit">called when the popup was closed by the accept/ok button and the form input data is valid; passes along the form data</param>
    /// <param name="onCancel">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakePromptPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Func<GTForm.Data, bool> verifier, Action<GTForm.Data> onSubmit = null, Action onCancel = null)
    {
        return ((TypeSetup)new Setup(title, message)).SetPrompt(verifier, onSubmit, onCancel);
    }

    /// <summary>
    /// creates a <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup and immediately shows it
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="verifier">function to verify whether the current form input data is valid to submit</param>
    /// <param name="onSubmit">called when the popup was closed by the accept/ok button and the form input data is valid; passes along the form data</param>
    /// <param name="onCancel">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowPromptPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Func<GTForm.Data, bool> verifier, Action<GTForm.Data> onSubmit = null, Action onCancel = null)
    {
        return MakePromptPopup(title, message, verifier, onSubmit, onCancel).Show();
    }

    /// <summary>
    /// creates a <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup without a custom data verifier
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onSubmit">called when the popup was closed by the accept/ok button; passes along the form data</param>
    /// <param name="onCancel">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakePromptPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action<GTForm.Data> onSubmit = null, Action onCancel = null)
    {
        return ((TypeSetup)new Setup(title, message)).SetPrompt(SimplyAcceptTheData, onSubmit, onCancel);
    }

    /// <summary>
    /// creates a <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup without a custom data verifier and immediately shows it
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onSubmit">called when the popup was closed by the accept/ok button; passes along the form data</param>
    /// <param name="onCancel">called when the popup was closed by the cancel/close button</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowPromptPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action<GTForm.Data> onSubmit = null, Action onCancel = null)
    {
        return MakePromptPopup(title, message, onSubmit, onCancel).Show();
    }

    
    
    /// <summary>
    /// creates a 'demanding' <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup without a cancel/close button
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="verifier">function to verify whether the current form input data is valid to submit</param>
    /// <param name="onSubmit">called when the popup was closed by the accept/ok button and the form input data is valid; passes along the form data</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeDemandPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Func<GTForm.Data, bool> verifier, Action<GTForm.Data> onSubmit = null)
    {
        return ((TypeSetup)new Setup(title, message)).SetDemand(verifier, onSubmit);
    }

    /// <summary>
    /// creates a 'demanding' <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup without a cancel/close button and immediately shows it
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="verifier">function to verify whether the current form input data is valid to submit</param>
    /// <param name="onSubmit">called when the popup was closed by the accept/ok button and the form input data is valid; passes along the form data</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowDemandPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Func<GTForm.Data, bool> verifier, Action<GTForm.Data> onSubmit = null)
    {
        return MakeDemandPopup(title, message, verifier, onSubmit).Show();
    }

    /// <summary>
    /// creates a 'demanding' <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup without a cancel/close button and without a custom data verifier
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onSubmit">called when the popup was closed by the accept/ok button; passes along the form data</param>
    /// <returns>the setup of the popup</returns>
    public static Setup MakeDemandPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action<GTForm.Data> onSubmit = null)
    {
        return ((TypeSetup)new Setup(title, message)).SetDemand(SimplyAcceptTheData, onSubmit);
    }


    /// <summary>
    /// creates a 'demanding' <see cref="PopupType.PROMPT"/> <see cref="Setup.type"/> popup without a cancel/close button without a custom data verifier and immediately shows it
    /// </summary>
    /// <param name="title">the header text of the popup</param>
    /// <param name="message">the content text of the popup</param>
    /// <param name="onSubmit">called when the popup was closed by the accept/ok button; passes along the form data</param>
    /// <returns>the setup of the popup</returns>
    public static Setup ShowDemandPopup(GTFormattedLocalizedText title, GTFormattedLocalizedText message, Action<GTForm.Data> onSubmit = null)
    {
        return MakeDemandPopup(title, message, onSubmit).Show();
    }

    
    private static bool SimplyAcceptTheData(GTForm.Data data)
    {
        return true;
    }




    /// <summary>
    /// different types of popups
    /// </summary>
    public enum PopupType
    {
        NOTIFY,
        CONFIRM,
        PROMPT,
        WARNING,
        ERROR
    }

    // defines what methods can set and start TypeSetup
    private interface TypeSetup
    {
        Setup SetError(Action onClose);
        Setup SetWarning(Action onClose);
        Setup SetNotify(Action onClose);
        Setup SetConfirm(Action onNegative, Action onPositive);
        Setup SetPrompt(Func<GTForm.Data, bool> dataVerifier, Action<GTForm.Data> onSubmit, Action onCancel);
        Setup SetDemand(Func<GTForm.Data, bool> dataVerifier, Action<GTForm.Data> onSubmit);
    }
    
    /// <summary>
    /// A class containing all data of a popup; use this with <see cref="GTPopup"/>
    /// </summary>
    public class Setup : TypeSetup
    {

        /// <summary>
        /// The <see cref="GTPopup"/> singleton that this setup belongs to
        /// </summary>
        public GTPopup popupSystem { get; private set; }
        
        /// <summary>
        /// The <see cref="GTPopupWindow"/> that this setup was used to create
        /// </summary>
        public GTPopupWindow popupWindow { get; private set; }
        
        
        /// <summary>
        /// the setup of the form of the popup
        /// </summary>
        public GTForm.Setup formSetup { get; private set; }
        
        /// <summary>
        /// the setup helper of the form of this popup that was used to create the <see cref="formSetup"/>
        /// </summary>
        public GTForm.SetupHelper formHelper { get; private set; }
        
        
        private Action onClose { get; set; }
        private Action onAccept { get; set; }
        
        private Action<GTForm.Data> onSubmit { get; set; }
        private Func<GTForm.Data, bool> dataVerifier { get; set; }

        /// <summary>
        /// the type of popup that this setup is for
        /// </summary>
        public PopupType type { get; private set; }
        
        // whether the close button + escape call is active
        private bool closable = true;

        private bool shown = false;



        public Setup(GTFormattedLocalizedText title, GTFormattedLocalizedText message)
        {
            popupSystem = GTSingletonBehaviour<GTPopup>.GetInstance();
            formHelper = GTForm.GenerateBasicForm(title, message, popupSystem.closeButtonText, data =>
            {
                if (dataVerifier != null && !dataVerifier(data))
                {
                    Debug.Log("data could not be verified");
                    return;
                }
                Close();
                onSubmit?.Invoke(data);
                onAccept?.Invoke();
            });
            formSetup = formHelper.formSetup;
            
            type = PopupType.NOTIFY;
        }

        
        /// <summary>
        /// Closes the popup if it is closable and shown
        /// </summary>
        /// <returns>true if the popup was closed</returns>
        public bool Close()
        {
            if (!closable)
            {
                return false;
            }

            if (!IsShowing())
            {
                return false;
            }
            
            popupWindow.CloseWindow();
            popupWindow = null;
            // callbacks are called by the button
            PopPopup();
			GTSingletonBehaviour<GTCommands>.I.GetEscapeCommand().RemoveOnStackExecuteListener(OnEscapeCommand);
			
			return true;
        }


        /// <summary>
        /// Sets whether this popup can be closed by <see cref="Close"/>, including via the escape command
        /// </summary>
        public void SetClosable(bool closable)
        {
            this.closable = closable;
        }
        
        
        /// <summary>
        /// sets the close callback of the popup; called when the popup was closed by dismissal or negation of the popup, otherwise <see cref="SetOnAccept(System.Action)"/> is used
        /// </summary>
        public Setup SetOnClose(Action onClose)
        {
            this.onClose = onClose;
            return this;
        }

        /// <summary>
        /// sets the accept callback of the popup; called when the popup was closed by an accepting or agreeing command of the popup, such as 'accept' or 'submit', otherwise <see cref="SetOnClose(System.Action)"/> is used
        /// </summary>
        public Setup SetOnAccept(Action onAccept)
        {
            this.onAccept = onAccept;
            return this;
        }

        /// <summary>
        /// sets the submit callback of the popup; called when the popup was closed with a <see cref="PopupType.PROMPT"/> popup, otherwise <see cref="SetOnAccept(System.Action)"/> is used
        /// </summary>
        public Setup SetOnSubmit(Action<GTForm.Data> onSubmit)
        {
            this.onSubmit = onSubmit;
            return this;
        }

        /// <summary>
        /// sets the data verification function of the popup; when the popup is closed with a <see cref="PopupType.PROMPT"/> popup, first this function is called
        /// </summary>
        public Setup SetDataVerifier(Func<GTForm.Data, bool> dataVerifier)
        {
            this.dataVerifier = dataVerifier;
            return this;
        }

        /// <summary>
        /// adds the close callback of the popup; called when the popup was closed by dismissal or negation of the popup, otherwise <see cref="SetOnAccept(System.Action)"/> is used
        /// </summary>
        public Setup AddOnClose(Action onClose)
        {
            this.onClose += onClose;
            return this;
        }

        /// <summary>
        /// adds the accept callback of the popup; called when the popup was closed by an accepting or agreeing command of the popup, such as 'accept' or 'submit', otherwise <see cref="SetOnClose(System.Action)"/> is used
        /// </summary>
        public Setup AddOnAccept(Action onAccept)
        {
            this.onAccept += onAccept;
            return this;
        }

        /// <summary>
        /// adds the submit callback of the popup; called when the popup was closed with a <see cref="PopupType.PROMPT"/> popup, otherwise <see cref="SetOnAccept(System.Action)"/> is used
        /// </summary>
        public Setup AddOnSubmit(Action<GTForm.Data> onSubmit)
        {
            this.onSubmit += onSubmit;
            return this;
        }

        /// <summary>
        /// adds the data verification function of the popup; when the popup is closed with a <see cref="PopupType.PROMPT"/> popup, first this function is called
        /// </summary>
        public Setup AddDataVerifier(Func<GTForm.Data, bool> dataVerifier)
        {
            Func<GTForm.Data, bool> earlierVerifier = this.dataVerifier;
            this.dataVerifier = earlierVerifier == null ? dataVerifier : data => earlierVerifier(data) && dataVerifier(data);
            return this;
        }
        
        
        
        Setup TypeSetup.SetError(Action onClose)
        {
            type = PopupType.ERROR;
            return SetOnClose(onClose).SetOnAccept(onClose);
        }


        Setup TypeSetup.SetWarning(Action onClose)
        {
            type = PopupType.WARNING;
            return SetOnClose(onClose).SetOnAccept(onClose);
        }


        Setup TypeSetup.SetNotify(Action onClose)
        {
            type = PopupType.NOTIFY;
            return SetOnClose(onClose).SetOnAccept(onClose);
        }


        Setup TypeSetup.SetConfirm(Action onNegative, Action onPositive)
        {
            type = PopupType.CONFIRM;
            SetOnClose(onNegative);
            SetOnAccept(onPositive);
            formHelper.AddCustomButton(popupSystem.cancelButtonText, () =>
            {
                Close();
                onClose?.Invoke();
            });
            
            SwapButtons();
            
            OverridePositiveButtonText(popupSystem.acceptButtonText);
            return this;
        }


        Setup TypeSetup.SetPrompt(Func<GTForm.Data, bool> dataVerifier, Action<GTForm.Data> onSubmit, Action onCancel)
        {
            type = PopupType.PROMPT;
            SetOnClose(onCancel);
            SetOnAccept(null);
            SetOnSubmit(onSubmit);
            SetDataVerifier(dataVerifier);
            formHelper.AddCustomButton(popupSystem.cancelButtonText, () =>
            {
                Close();
                onClose?.Invoke();
            });

            SwapButtons();
            
            OverrideSubmitButtonText(popupSystem.submitButtonText);
            return this;
        }


        Setup TypeSetup.SetDemand(Func<GTForm.Data, bool> dataVerifier, Action<GTForm.Data> onSubmit)
        {
            type = PopupType.PROMPT;
            SetOnClose(null);
            SetOnAccept(null);
            SetOnSubmit(onSubmit);
            SetDataVerifier(dataVerifier);
            OverrideCloseButtonText(popupSystem.submitButtonText);
            return this;
        }
        
        
        /// <summary>
        /// Removes all buttons of the popup
        /// </summary>
        public void RemoveButtons()
        {
            formHelper.buttons.subelements.Clear();
        }

        /// <summary>
        /// Adds a button with the specified text that closes the popup upon pressing it
        /// </summary>
        public void AddClosingButton(GTFormattedLocalizedText label, Action onClick)
        {
            formHelper.AddCustomButton(label, () =>
            {
                Close();
                onClick?.Invoke();
            });
        }

        /// <summary>
        /// Adds a submission button with the specified text that closes the popup upon pressing it
        /// </summary>
        public void AddSubmitButton(GTFormattedLocalizedText label, Action onClick = null)
        {
            formHelper.AddSubmitButton(label, () =>
            {
                Close();
                onClick?.Invoke();
            });
        }

        /// <summary>
        /// Adds a button with the specified text that does not close the popup upon pressing it
        /// </summary>
        public void AddNonClosingButton(GTFormattedLocalizedText label, Action onClick)
        {
            formHelper.AddCustomButton(label, () =>
            {
                onClick?.Invoke();
            });
        }


        private void SwapButtons()
        {
            GTForm.BaseElement buttonElement0 = formHelper.buttons.subelements[0];
            formHelper.buttons.subelements[0] = formHelper.buttons.subelements[1];
            formHelper.buttons.subelements[1] = buttonElement0;
        }
        
        
        /// <summary>
        /// Presses the 'negative' (close/cancel) button of the popup, regardless of the <see cref="PopupType"/> of the popup or whether it is active, adds it if necessary
        /// </summary>
        public void PressNegativeButton()
        {
            ((GTForm.ButtonElement) formHelper.buttons.subelements[0]).onPress?.Invoke();
        }
        
        /// <summary>
        /// Presses the 'negative' (close/cancel) button of the popup, regardless of the <see cref="PopupType"/> of the popup or whether it is active, adds it if necessary
        /// </summary>
        public void PressCloseButton()
        {
            ((GTForm.ButtonElement) formHelper.buttons.subelements[0]).onPress?.Invoke();
        }
        
        /// <summary>
        /// Presses the 'accept' button of the popup, regardless of the <see cref="PopupType"/> of the popup or whether it is active, adds it if necessary
        /// </summary>
        public void PressAcceptButton()
        {
            ((GTForm.ButtonElement) formHelper.buttons.subelements[formHelper.buttons.subelements.Count - 1]).onPress?.Invoke();
        }
        
        /// <summary>
        /// Presses the 'positive' (accept/submit) button of the popup, regardless of the <see cref="PopupType"/> of the popup or whether it is active, adds it if necessary
        /// </summary>
        public void PressPositiveButton()
        {
            ((GTForm.ButtonElement) formHelper.buttons.subelements[1]).onPress?.Invoke();
        }
        
        /// <summary>
        /// Presses the 'submit' button of the popup, regardless of the <see cref="PopupType"/> of the popup or whether it is active adds it if necessary
        /// </summary>
        public void PressSubmitButton()
        {
            ((GTForm.ButtonElement) formHelper.buttons.subelements[1]).onPress?.Invoke();
        }


        /// <summary>
        /// Overrides the text of the 'closing' button; the button may not exist
        /// </summary>
        /// <param name="label">the new text for the button</param>
        public Setup OverrideCloseButtonText(GTFormattedLocalizedText label)
        {
            ((GTForm.ButtonElement) formHelper.buttons.subelements[0]).labelText = label;
            return this;
        }

        /// <summary>
        /// Overrides the text of the 'negative' button; the button may not exist
        /// </summary>
        /// <param name="label">the new text for the button</param>
        public Setup OverrideNegativeButtonText(GTFormattedLocalizedText label)
        {
            return OverrideCloseButtonText(label);
        }


        /// <summary>
        /// Overrides the text of the 'accepting' button; the button may not exist
        /// </summary>
        /// <param name="label">the new text for the button</param>
        public Setup OverridePositiveButtonText(GTFormattedLocalizedText label)
        {
            ((GTForm.ButtonElement) formHelper.buttons.subelements[formHelper.buttons.subelements.Count - 1]).labelText = label;
            return this;
        }

        /// <summary>
        /// Overrides the text of the 'positive' button; the button may not exist
        /// </summary>
        /// <param name="label">the new text for the button</param>
        public Setup OverrideSubmitButtonText(GTFormattedLocalizedText label)
        {
            return OverridePositiveButtonText(label);
        }

        /// <summary>
        /// returns whether this setup is currently being represented by a visible in-game <see cref="GTPopupWindow"/>
        /// </summary>
        /// <returns></returns>
        public bool IsShowing()
        {
            return popupWindow != null;
        }
        
        
        /// <summary>
        ///  Show the popup on screen; it spawns at the back of its specified <see cref="Transform"/>
        /// </summary>
        /// <exception cref="Exception">When this setup is already showing</exception>
        public Setup Show()
        {
            if (IsShowing())
            {
                throw new Exception("A window of this setup is already being shown");
            }

            GTPopup popupSystem = GTSingletonBehaviour<GTPopup>.I;
            popupWindow = GTPool.placeCopy(popupSystem.popupWindowPrefab, popupSystem.popupBase);
            popupWindow.Setup(this);
            PushPopup(this);
            
            GTSingletonBehaviour<GTCommands>.I.GetEscapeCommand().AddOnStackExecuteListener(OnEscapeCommand, GTCommandPriority.Escape_Popup);
            
            return this;
        }

        
        /// <summary>
        /// Instantly changes data of this popup; it doens't change past data that was saved in the setup form
        /// </summary>
        /// <param name="variable">the variable to match with a form element</param>
        /// <param name="value">the value to set to the leement</param>
        /// <exception cref="Exception">When this setup hasn't yet been shown</exception>
        public void SetData(string variable, string value)
        {
            if (popupWindow == null)
            {
                throw new Exception("Popup was not yet shown, so no form was available to set data to");
            }
            
            popupWindow.form.SetValue(variable, value);
        }


        private bool OnEscapeCommand(out bool passthrough)
        {
            passthrough = false;
            if (!Close()) return false;
            onClose?.Invoke();
            return true;
        }
    }
}
