/*
 * A singleton that drives the phone overlay through three views: an inbox, a calling screen with a
 * running timer and animated dots, and a single message. Each Open method shows the overlay if it
 * is closed, moves the phone to its Y position, activates one view, hides the other two, and sets
 * whether the user may close the overlay. A status request opens the calling view, switches its
 * status text halfway through the wait, and at the end opens the message view and adds
 * non-standard replies to the inbox. Capacity reveal events open a calling view without a darkened
 * background and close it again when they stop.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;

public class PhoneUI : GTSingletonBehaviour<PhoneUI>
{
    [Header("References")]
    public GameObject background;
    public RectTransform phonePivot;
    public GameObject callingUI;
    public PhoneInboxUI inboxUI;
    public GameObject messageUI;
    public TMP_Text calling_contractNameText; 
    public TMP_Text timeText;
    public TMP_Text callingStatusText;
    public TMP_Text message_contractNameText;
    public TMP_Text messageText;

    [Header("Settings")] 
    public float normalPhoneY;
    public float callingPhoneY;
    [Tooltip("How fast in seconds there is a . added to the calling status")]
    public float ellipsisTime;

    [Header("Navigation")]
    public GTOverlayDefinition phoneOverlay;

    /// <summary>
    /// Written by OpenStatusRequest and consumed by Update once the wait time has elapsed.
    /// requestingStatus is true only between those two points.
    /// </summary>
    private float statusRequestWaitTime;
    private PhoneMessage statusRequestMessage;
    private bool requestingStatus;
    private bool messageReceived;

    private float openTime;
    private string callingStatus;
    /// <summary>
    /// Starts at 3, so the first calling frame computes 1 dot, sees a change and writes the status
    /// text with one dot.
    /// </summary>
    private int dots = 3;

    /// <summary>
    /// Number of decimals in the call timer. Status requests use 2, and other calls default to 1.
    /// </summary>
    private int timeDecimals;
    
    public GameToolkit.Localization.LocalizedText statusText1;
    public GameToolkit.Localization.LocalizedText statusText2;
    public GameToolkit.Localization.LocalizedText standardResponse;
    public GameToolkit.Localization.LocalizedText capacityRequestCallingStatus;

    protected override void OnSingletonInitialize()
    {
        GameEvents.I.onStartRevealingCapacity += OnStartRevealingCapacity;
        GameEvents.I.onStopRevealingCapacity += OnStopRevealingCapacity;
    }

    public void OpenInbox()
    {
        if (!phoneOverlay.isOpen)
        {
            GTNavigation.I.ShowOverlay(phoneOverlay);
        }
        background.SetActive(true);
        phonePivot.anchoredPosition = new Vector2(phonePivot.anchoredPosition.x, normalPhoneY);
        callingUI.SetActive(false);
        messageUI.SetActive(false);
        inboxUI.gameObject.SetActive(true);

        // The inbox and the message view may be closed by the user. The calling view may not, and
        // TryClosing also refuses while it is visible.
        phoneOverlay.canBeClosedByUser = true;
        
        inboxUI.Open();
    }

    public void OpenCalling(ContractState contractState, string status, bool darkenBackground = true, int timeDecimals = 1)
    {
        if (!phoneOverlay.isOpen)
        {
            GTNavigation.I.ShowOverlay(phoneOverlay);
        }
        
        callingStatus = status;
        this.timeDecimals = timeDecimals;
        // Reset so the timer and the dot animation restart with every call.
        openTime = 0;
        background.SetActive(darkenBackground);
        phonePivot.anchoredPosition = new Vector2(phonePivot.anchoredPosition.x, callingPhoneY);
        inboxUI.gameObject.SetActive(false);
        messageUI.SetActive(false);
        callingUI.SetActive(true);
        
        phoneOverlay.canBeClosedByUser = false;

        calling_contractNameText.text = contractState.Contract.name;
        callingStatusText.text = status;
    }

    public void OpenMessage(PhoneMessage phoneMessage)
    {
        if (!phoneOverlay.isOpen)
        {
            GTNavigation.I.ShowOverlay(phoneOverlay);
        }
        
        background.SetActive(true);
        phonePivot.anchoredPosition = new Vector2(phonePivot.anchoredPosition.x, normalPhoneY);
        callingUI.SetActive(false);
        inboxUI.gameObject.SetActive(false);
        messageUI.SetActive(true);
        
        phoneOverlay.canBeClosedByUser = true;

        message_contractNameText.text = phoneMessage.contractState.Contract.name;
        messageText.text = phoneMessage.message;
    }

    public void OpenStatusRequest(float waitingTime, PhoneMessage phoneMessage)
    {
        if (!phoneOverlay.isOpen)
        {
            GTNavigation.I.ShowOverlay(phoneOverlay);
        }
        
        statusRequestWaitTime = waitingTime;
        statusRequestMessage = phoneMessage;
        // A null or empty reply is replaced by standardResponse. Update later compares against
        // standardResponse to keep that reply out of the inbox.
        if (statusRequestMessage.message.IsNullOrEmpty())
        {
            statusRequestMessage.message = standardResponse;
        }
        
        requestingStatus = true;
        messageReceived = false;
        OpenCalling(phoneMessage.contractState, statusText1.Value, true, 2);
    }

    public void OnOpen()
    {
        // The GameInput workload runs while the phone is open and is stopped again in OnClose.
        GameInput.I.StartWorkload();
    }
    
    public void TryClosing()
    {
        if (callingUI.activeSelf)
        {
            return;
        }
        Close(); 
    }
    
    public void Close()
    {
        GTNavigation.I.CloseOverlay(phoneOverlay);
    }

    public void OnClose()
    {
        GameInput.I.StopWorkload();
        
        // Clearing this flag stops Update from switching the status or delivering the message of
        // an abandoned request.
        if (requestingStatus)
        {
            requestingStatus = false;
        }
    }

    private void OnStartRevealingCapacity(ContractState contractState)
    {
        OpenCalling(contractState, capacityRequestCallingStatus, false);
    }

    private void OnStopRevealingCapacity(ContractState contractState)
    {
        // Closes only if the calling view is still showing, so an inbox or message opened in the
        // meantime stays open.
        if (callingUI.activeSelf)
        {
            Close();
        }
    }

    private void Update()
    {
        if (callingUI.activeSelf)
        {
            openTime += Time.deltaTime;
            // Builds the number format from timeDecimals. For example, with 2 decimals "{0:F2}"
            // turns 3.14159 into "3.14".
            var format = "{0:F" + timeDecimals + "}";
            timeText.text = string.Format(format, openTime);

            var prevDots = dots;
            // Cycles through 1, 2 and 3 dots. For example, with ellipsisTime 0.5 and openTime 1.2,
            // floor(2.4) is 2, and 2 % 3 + 1 gives 3 dots.
            dots = Mathf.FloorToInt(openTime / ellipsisTime) % 3 + 1;
            if (dots != prevDots)
            {
                callingStatusText.text = callingStatus + new string('.', dots);
            }
            
            if (requestingStatus)
            {
                // After half the wait the status switches to the second text. For example, with a
                // 4-second wait this happens after 2 seconds, and the text is then rewritten every
                // frame.
                if (openTime > statusRequestWaitTime * .5f)
                {
                    callingStatus = statusText2.Value;
                    callingStatusText.text = callingStatus + new string('.', dots);
                }

                if (openTime >= statusRequestWaitTime)
                {
                    // Both flags change before the message opens, so this step runs only once.
                    // OpenMessage hides the calling view, which also ends this branch of Update.
                    messageReceived = true;
                    requestingStatus = false;
                    OpenMessage(statusRequestMessage);

                    // Replies equal to the standard response are shown but not added to the inbox.
                    if (statusRequestMessage.message != standardResponse)
                    {
                        inboxUI.AddStatusRequestMessage(statusRequestMessage);
                    }
                }
            }
        }
    }
}
