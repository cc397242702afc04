/*
 * Builds the settings popups and turns the player's choices into calls on the GTPerformance
 * singleton. ShowSettings opens a menu whose two buttons open the resolution or render-speed
 * prompt, passing a callback that reopens the menu when that prompt is applied or backed out of.
 * Each prompt lists radio options whose inner values are numeric strings and preselects the one
 * matching the current state. On submit it hands its form data to ApplySettings, which parses the
 * strings and dispatches to GTPerformance. The chosen render speed is also written to a device
 * preference, which is read back when the singleton initializes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameToolkit.Localization;

public class GTSettings : GTSingletonBehaviour<GTSettings>{
    
    [Header("Localization")]
    public LocalizedText Title_Settings;
    public LocalizedText Description_Settings;
    public LocalizedText Title_Resolution;
    public LocalizedText Description_Resolution;
    public LocalizedText Label_CustomResolution;
    public LocalizedText Label_MaxResolution;
    public LocalizedText Label_LargeResolution;
    public LocalizedText Label_MediumResolution;

    public LocalizedText Title_RenderSpeed;
    public LocalizedText Description_RenderSpeed;
    public LocalizedText Label_MaxRenderSpeed;
    public LocalizedText Label_AdaptiveRenderSpeed;
    public LocalizedText Label_LowAdaptiveRenderSpeed;

    public LocalizedText Label_Apply;
    public LocalizedText Label_Cancel;
    public LocalizedText Label_Back;

    [Header("Preferences")]
    public GTIntPreference RenderSpeedSetting;
    /// <summary>
    /// Reapplies the stored render speed at startup; going through SetRenderSpeed also writes the
    /// same value back to the preference.
    /// </summary>
    protected override void OnSingletonInitialize()
    {
        this.SetRenderSpeed(RenderSpeedSetting.DeviceValue);
    }

    /// <summary>
    /// Screen.width and height give the window's size while the refresh rate comes from the
    /// display's current mode, so a windowed game reports its window dimensions with the monitor's
    /// rate.
    /// </summary>
    public static Resolution CurrentWindowResolution
    {
        get {
            return new Resolution()
            {
                height = Screen.height,
                width = Screen.width,
                refreshRate = Screen.currentResolution.refreshRate
            };
        }
    }

    public void ShowSettings()
    {
        GTSingletonBehaviour<GTPerformance>.I.InitializeSuggestedResolutions();

        GTPopup.Setup popup = GTPopup.MakeNotificationPopup(Title_Settings, Description_Settings, null);

        // Each button's callback opens a sub-prompt with ShowSettings as its onClose, so finishing
        // or leaving that prompt returns to this menu.
        popup.AddClosingButton(Title_Resolution, () => { //Add resolution settings button
            ShowResolutionSettings(
                () => {
                    ShowSettings();
                }
            );
        });

        popup.AddClosingButton(Title_RenderSpeed, () => { //Add rendering speed settings button
            ShowRenderSettings(
                () => {
                    ShowSettings();
                }
            );
        });

        popup.Show();
    }

    public void ShowRenderSettings(Action onClose = null)
    {
        GTSingletonBehaviour<GTPerformance>.I.InitializeSuggestedResolutions();

        // onClose runs after a successful apply and is also passed as the prompt's close callback,
        // so both Apply and Back reach it.
        GTPopup.Setup popup = GTPopup.MakePromptPopup(Title_RenderSpeed, Description_RenderSpeed, (data) =>
        {
            this.ApplySettings(data);
            onClose?.Invoke();

        }, onClose);

        // Inner values are the numeric strings later parsed and cast to GTRenderSpeed, so each has
        // to be that enum's integer value for its label.
        List<Tuple<string, LocalizedText>> speedOptions = new List<Tuple<string, LocalizedText>>();


        speedOptions.Add(Tuple.Create("0", Label_MaxRenderSpeed));
        speedOptions.Add(Tuple.Create("1", Label_AdaptiveRenderSpeed));
        speedOptions.Add(Tuple.Create("2", Label_LowAdaptiveRenderSpeed));


        popup.formHelper.AddRadioButtons<Tuple<string, LocalizedText>>
                (
                    null,
                    "renderSpeed",
                    speedOptions,
                    (t) => { return t.Item1; }, //Inner value
                    (t) => { return t.Item2.Value; }, //Display value
                    null
                );
        

        popup.OverrideCloseButtonText(Label_Back);
        popup.OverrideSubmitButtonText(Label_Apply);
        popup.Show();

        // The matching option is selected after Show; a render speed outside these three leaves no
        // option selected.
        if (GTSingletonBehaviour<GTPerformance>.I.GetRenderSpeed() == GTRenderSpeed.MAXIMUM)
        {
            popup.SetData("renderSpeed", "0"); //Set current render speed to maximum
        }
        else if(GTSingletonBehaviour<GTPerformance>.I.GetRenderSpeed() == GTRenderSpeed.LOW_ADAPTIVE)
        {
            popup.SetData("renderSpeed", "1"); //Set current render speed to adaptive
        }
        else if (GTSingletonBehaviour<GTPerformance>.I.GetRenderSpeed() == GTRenderSpeed.TERRIBLE_ADAPTIVE)
        {
            popup.SetData("renderSpeed", "2"); //Set current render speed to low adaptive
        }
    }

    public void ShowResolutionSettings(Action onClose = null)
    {
        // Refreshes the suggested sizes that the labels and the Is...Current checks below read
        // from GTPerformance.
        GTSingletonBehaviour<GTPerformance>.I.InitializeSuggestedResolutions();

        GTPopup.Setup popup = GTPopup.MakePromptPopup(Title_Resolution, Description_Resolution, (data) =>
        {
            this.ApplySettings(data);
            onClose?.Invoke();

        }, onClose);

        List<Tuple<string, GTFormattedLocalizedText>> resolutionOptions = new List<Tuple<string, GTFormattedLocalizedText>>();

        // The custom entry, valued -1, is offered only when GTPerformance reports a custom
        // resolution, and its label shows the current window width and height.
        if (GTSingletonBehaviour<GTPerformance>.I.IsCurrentResolutionSetToCustom())
        {
            resolutionOptions.Add(Tuple.Create("-1", Label_CustomResolution.Format(Screen.width.ToString(), Screen.height.ToString())));
        }

        resolutionOptions.Add(Tuple.Create("0", Label_MaxResolution.Format(GTSingletonBehaviour<GTPerformance>.I.suggestedResolutionMaxWidth.ToString(), GTSingletonBehaviour<GTPerformance>.I.suggestedResolutionMaxHeight.ToString())));
        // The large option is left out when it equals the maximum, so the list holds 2 to 4
        // entries, e.g. only max and medium when large equals max and no custom size is set.
        if (!GTSingletonBehaviour<GTPerformance>.I.LargeSuggestedResolutionIsMaxResolution())
        {
            resolutionOptions.Add(Tuple.Create("1", Label_LargeResolution.Format(GTSingletonBehaviour<GTPerformance>.I.suggestedResolutionLargeWidth.ToString(), GTSingletonBehaviour<GTPerformance>.I.suggestedResolutionLargeHeight.ToString())));
        }
        resolutionOptions.Add(Tuple.Create("2", Label_MediumResolution.Format(GTSingletonBehaviour<GTPerformance>.I.suggestedResolutionMediumWidth.ToString(), GTSingletonBehaviour<GTPerformance>.I.suggestedResolutionMediumHeight.ToString())));


        popup.formHelper.AddRadioButtons<Tuple<string, GTFormattedLocalizedText>>
                (
                    null,
                    "resolution",
                    resolutionOptions,
                    (t) => { return t.Item1; }, //Inner value
                    (t) => { return t.Item2.ToString(); }, //Display value
                    null
                );

        popup.OverrideCloseButtonText(Label_Back);
        popup.OverrideSubmitButtonText(Label_Apply);
        popup.Show();

        // Max is tested before large, so when the two sizes coincide and option 1 was omitted,
        // option 0 is preselected; custom is tested last, only after every preset fails to match.
        if (GTSingletonBehaviour<GTPerformance>.I.IsMaxResolutionCurrent())
        {
            popup.SetData("resolution", "0"); //Set current resolution to max resolution
        }
        else if (GTSingletonBehaviour<GTPerformance>.I.IsLargeResolutionCurrent())
        {
            popup.SetData("resolution", "1"); //Set current resolution to large resolution
        }
        else if (GTSingletonBehaviour<GTPerformance>.I.IsMediumResolutionCurrent())
        {
            popup.SetData("resolution", "2"); //Set current resolution to medium resolution
        }
        else if (GTSingletonBehaviour<GTPerformance>.I.IsCurrentResolutionSetToCustom())
        {
            popup.SetData("resolution", "-1"); //Set current resolution to custom
        }

        
    }

    /// <summary>
    /// Both prompts route through here with their own form data; each setter returns on a null
    /// value and swallows a parse failure, so a null or non-numeric field changes nothing.
    /// </summary>
    void ApplySettings(GTForm.Data data)
    {
        SetResolution(data["resolution"]);
        SetRenderSpeed(data["renderSpeed"]);
    }
    
    private void SetResolution(string resolution)
    {
        if (resolution == null)
        {
            return;
        }
        // The empty catch covers int.Parse failures such as "abc" and also any exception thrown
        // while applying the parsed resolution; either way nothing further happens.
        try
        {
            SetResolution(int.Parse(resolution));
            return;
        }
        catch { }
        return;
    }

    private void SetResolution(int resolution)
    {
        // "0", "1" and "2" map to max, large and medium; -1 from the custom option hits no case,
        // so submitting it leaves the resolution untouched.
        switch(resolution)
        {
            case 0:
                GTSingletonBehaviour<GTPerformance>.I.SetMaximumResolution();
                break;
            case 1:
                GTSingletonBehaviour<GTPerformance>.I.SetLargeSuggestedResolution();
                break;
            case 2:
                GTSingletonBehaviour<GTPerformance>.I.SetMediumSuggestedResolution();
                break;
        }
    }


    private void SetRenderSpeed(string speed)
    {
        if (speed == null)
        {
            return;
        }
        // As with resolution, e.g. "1" becomes 1 and is cast in SetRenderSpeed(int); any failure
        // is ignored.
        try
        {
            SetRenderSpeed(int.Parse(speed));
            return;
        }
        catch { }
        return;
    }

    public void SetRenderSpeed(int speed)
    {
        // The cast does not check range, so an integer outside GTRenderSpeed's defined values is
        // passed on as is.
        SetRenderSpeed((GTRenderSpeed)speed);
    }

    public void SetRenderSpeed(GTRenderSpeed speed)
    {
        // Storing the integer in the device preference is what lets OnSingletonInitialize apply
        // this speed again when the singleton next initializes.
        RenderSpeedSetting.DeviceValue = (int)speed;
        GTSingletonBehaviour<GTPerformance>.I.SetRenderSpeed(speed);
    }
}
