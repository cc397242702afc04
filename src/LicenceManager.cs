/*
 * Keeps one licence certificate per device, restoring it from an encrypted preference when the
 * singleton begins and writing it back through SaveLicence whenever it changes. Server validation
 * and revocation run as coroutines through a LicenceApiCommunicator built in
 * OnSingletonInitialize, with counters tracking pending and total requests. Their results set the
 * static isOnline flag, which decides whether online or offline access rules apply. A second
 * coroutine deducts offline play time in batches. Subscribers on the static Listener list are
 * notified on load, before each save, and when a server call succeeds or fails.
 */
using GameToolkit;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class LicenceManager : GTSingletonBehaviour<LicenceManager>
{
    public interface Listener
    {
        void OnLicenceLoaded(LicenceCertificate licence);
        void DoBeforeLicenceSave(LicenceCertificate licence);
        void OnLicenceResponseRetrieved(LicenceCertificate licence, LicenceActivationResponse response);
        void OnLicenceServerConnectionFailed();
    }

    /// <summary>
    /// Static, so subscribers can register before the singleton exists. Callbacks iterate this list
    /// with foreach, so a listener must not add or remove listeners from inside a callback or the
    /// enumeration throws.
    /// </summary>
    private static List<Listener> listeners = new List<Listener>();
    /// <summary>
    /// Null means no server call has completed and no console override was given; IsOnline treats
    /// null as offline.
    /// </summary>
    private static bool? isOnline = null;

    public static void AddListener(Listener listener)
    {
        if (listener == null)
        {
            return;
        }

        listeners.AddUnique(listener);
        // A listener added after the licence is loaded gets OnLicenceLoaded straight away, so late
        // subscribers still see the current certificate.
        if (I?.licence != null)
        {
            listener.OnLicenceLoaded(I.licence);
        }
    }

    public static void RemoveListener(Listener listener)
    {
        if (listener == null)
        {
            return;
        }

        listeners.Remove(listener);
    }

    private static void SendOnLicenceResponseRetrieved(LicenceCertificate licence, LicenceActivationResponse response)
    {
        foreach (Listener listener in listeners)
        {
            listener.OnLicenceResponseRetrieved(licence, response);
        }
    }

    private static void SendOnLicenceServerConnectionFailed()
    {
        foreach (Listener listener in listeners)
        {
            listener.OnLicenceServerConnectionFailed();
        }
    }

    private static void SendOnLicenceLoaded(LicenceCertificate licence)
    {
        foreach (Listener listener in listeners)
        {
            listener.OnLicenceLoaded(licence);
        }
    }

    private static void SendDoBeforeLicenceSave(LicenceCertificate licence)
    {
        foreach (Listener listener in listeners)
        {
            listener.DoBeforeLicenceSave(licence);
        }
    }

    private LicenceApiCommunicator api;

    [Header("Licence")]
    public LicenceCertificate licence;

    [Header("Offline Tracking")]
    public bool trackOfflineTime;
    /// <summary>
    /// Seconds of offline play to accumulate before one deduction and save. Larger values mean
    /// fewer preference writes but more unrecorded play time if the game quits mid-batch.
    /// </summary>
    public float offlineTimeTrackingInterval = 60f;
    [ReadOnly] public float offlineTimeTracked = 0;
    [Header("API settings")]
    public string apiUrl = "https://licensing.example/licensing/rest/v1/";
    public int apiTimeout = 30;

    [Tooltip("The ECDSA public key X parameter. Used to verify the signature of responses by the API, to ensure that we're talking to the real back-end")]
    public string signaturePublicKeyX = "seDuLYBLEQqR3f8FTdqf/rAfJt6Gv5O/IPlciEq0t4o=";

    [Tooltip("The ECDSA public key Y parameter. Used to verify the signature of responses by the API, to ensure that we're talking to the real back-end")]
    public string signaturePublicKeyY = "YS9xOUvf3Pcfk0068BTeAtJJ/if5BgSpDgBx/qsvZ/o=";

    [Header("Connection State")]
    [ReadOnly] public int activeConnections;
    [ReadOnly] public int totalConnections;
    [ReadOnly] public LicenceActivationResponse activationResponse;

    [Header("Preferences")]
    public GTEncryptedStringPreference licencePreference;

    protected override void OnSingletonInitialize()
    {
        // The communicator is built from the inspector values at this point, so changing apiUrl,
        // apiTimeout or the key fields afterwards does not affect requests.
        api = new LicenceApiCommunicator(apiUrl, apiTimeout, signaturePublicKeyX, signaturePublicKeyY);

        SmartConsole.RegisterCommand("online", "set if licence manager should think we are online or offline", console_Online);
        SmartConsole.RegisterCommand("offlineTime", "set or get the amount of remaining offline play time", console_OfflinePlay);
    }

    protected override void OnSingletonBegin()
    {
        licence = new LicenceCertificate();
        // A fresh certificate is created first, so licence is not null after begin even with no
        // stored value; listeners are notified even when nothing was decoded.
        if (!licencePreference.DeviceValue.IsBlank())
        {
            licence.DecodeFromString(licencePreference.DeviceValue);
        }
        SendOnLicenceLoaded(licence);

        StartCoroutine(_offlineTracking());
    }

    private void console_OfflinePlay(string args)
    {
        if (licence == null)
        {
            Debug.Log("No licence found");
            return;
        }

        // Split() breaks on whitespace and the first token is the command itself. So "offlineTime"
        // or "offlineTime " reports the value, and "offlineTime 120" sets it.
        String[] split = args.Split();
        if (split.Length == 1 || (split.Length == 2 && split[1].Trim() == ""))
        {
            Debug.Log("Offline play time remaining: " + licence.offlineRemaining);
            return;
        }

        if (split.Length == 2)
        {
            int offline;
            if (int.TryParse(split[1], out offline))
            {
                // Outside the editor the value may only go down: with 300 seconds left,
                // "offlineTime 100" stores 100, while "offlineTime 500" is refused.
                if (licence.offlineRemaining < offline && !Application.isEditor)
                {
                    Debug.Log("Can't increase remaining offline seconds. Please reconnect with the licence server to increase the value.");
                    return;
                }

                // Unlimited time is stored as positive infinity and can only be replaced in the
                // editor; negative input is clamped to 0 before saving.
                if (!float.IsPositiveInfinity(licence.offlineRemaining) || Application.isEditor)
                {
                    licence.offlineRemaining = Mathf.Max(0, offline);
                    Debug.Log("Offline time remaining: " + licence.offlineRemaining);
                    SaveLicence();
                }
                else
                {
                    Debug.Log("Offline time is unlimited, can't set a new amount.");
                }

                return;
            }
        }

        Debug.Log("Invalid arguments");
    }

    private void console_Online(string args)
    {
        String[] split = args.Split();
        if (split.Length == 1 || (split.Length == 2 && split[1].Trim() == ""))
        {
            if (isOnline == null)
            {
                Debug.Log("Licence manager has never attempted a connection.");
            }
            else
            {
                if (isOnline.Value)
                {
                    Debug.Log("Licence manager is online.");
                }
                else
                {
                    Debug.Log("Licence manager is offline.");
                }
            }

            return;
        }

        if (split.Length == 2)
        {
            // Only the tokens "1"/"true" and "0"/"false" are accepted. The override lasts until
            // the next server callback sets the flag again.
            if (split[1] == "1" || split[1] == "true")
            {
                isOnline = true;
                Debug.Log("Licence manager is now online");
                return;
            }

            if (split[1] == "0" || split[1] == "false")
            {
                isOnline = false;
                Debug.Log("Licence manager is now offline");
                return;
            }
        }

        Debug.Log("Invalid arguments");
    }

    public static bool IsAccessGranted()
    {
        if (I == null)
        {
            return false;
        }

        LicenceManager licenceManager = I;

        if (licenceManager.licence == null)
        {
            return false;
        }

        // Online state picks which certificate flag applies, so a failed connection switches
        // callers to the offline grant.
        if (licenceManager.IsOnline())
        {
            return licenceManager.licence.isOnlineAccessGranted;
        }

        return licenceManager.licence.isOfflineAccessGranted;
    }

    public bool IsOnline()
    {
        return isOnline != null && isOnline.Value == true;
    }

    public bool IsConnecting()
    {
        return activeConnections > 0;
    }

    public bool WasAnyConnectionInitiated()
    {
        return totalConnections > 0;
    }

    private IEnumerator _offlineTracking()
    {
        // Runs indefinitely, one step per frame. Time is only added while offline and
        // trackOfflineTime is set, using unscaled time so a changed timeScale does not affect it.
        // With the default 60-second interval, one deduction happens per 60 seconds of offline
        // play, and nothing is deducted while online.
        while (true)
        {
            offlineTimeTracked = 0;
            while (offlineTimeTracked < offlineTimeTrackingInterval)
            {
                yield return null;

                if (!IsOnline() && trackOfflineTime)
                {
                    offlineTimeTracked += Time.unscaledDeltaTime;
                }
            }

            RegisterOfflinePlayTime(offlineTimeTracked);
        }
    }

    public void CheckLicenceWithServer()
    {
        CheckLicenceWithServer(null);
    }

    public void CheckLicenceWithServer(LicenceCertificate licence)
    {
        if (licence == null)
        {
            licence = this.licence;
        }

        // Counters go up before the coroutine starts, so IsConnecting is true immediately after
        // this call.
        activeConnections++;
        totalConnections++;
        StartCoroutine(_licenceActivating(licence));
    }

    public void RegisterOfflinePlayTime(float seconds)
    {
        // Unlimited time (positive infinity) minus any seconds stays infinite, so it never runs
        // out; once the value reaches 0, no further saves happen here.
        if (licence.offlineRemaining > 0)
        {
            licence.offlineRemaining = Mathf.Max(0, licence.offlineRemaining - seconds);
            SaveLicence();
        }
    }

    private IEnumerator _licenceActivating(LicenceCertificate licence)
    {
        yield return api.ValidateLicence(
            new LicenceApiCommunicator.LicenceValidationRequest
            {
                hashedLicenceKey = licence.encodedKey,
                deviceName = licence.deviceName,
                deviceId = licence.deviceID,
                deviceDescription = licence.deviceInfo
            },
            r =>
            {
                /* success */
                activeConnections--;
                // Any reply from the server counts as online, even when the key is rejected.
                isOnline = true;

                // A status string not listed here leaves activationResponse at its previous value.
                switch (r.licenceStatus)
                {
                    case "VALID":
                        activationResponse = LicenceActivationResponse.Activated;
                        break;
                    case "EXPIRED":
                        activationResponse = LicenceActivationResponse.LicenceExpired;
                        break;
                    case "TOO_MANY_ACTIVATIONS":
                        activationResponse = LicenceActivationResponse.TooManyActivations;
                        break;
                    case "INVALID":
                        activationResponse = LicenceActivationResponse.InvalidKey;
                        break;
                }

                Debug.Log("Licence status: " + activationResponse);

                // Rejected keys clear the certificate; other statuses copy the server's times,
                // owner and offline allowance into it.
                if (activationResponse == LicenceActivationResponse.InvalidKey || activationResponse == LicenceActivationResponse.TooManyActivations)
                {
                    licence.Reset();
                }
                else
                {
                    // Accepts ISO 8601 timestamps with or without fractional seconds, and times
                    // without a zone are treated as UTC. Any other format makes ParseExact throw.
                    string[] formats = {"yyyy-MM-dd'T'HH:mm:ss.FFFK", "yyyy-MM-dd'T'HH:mm:ssK"};
                    var validatedTime = DateTime.ParseExact(r.currentTime, formats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                    var validUntilTime = DateTime.ParseExact(r.validUntil, formats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                    licence.validatedTicks = validatedTime.Ticks.ToString();
                    licence.validUntilTicks = validUntilTime.Ticks.ToString();
                    licence.lastTimeWitnessedTicks = DateTime.Now.Ticks.ToString();
                    licence.licensedTo = r.owner;
                    // A negative offlineSeconds from the server means unlimited offline play,
                    // stored as positive infinity.
                    licence.offlineRemaining = r.offlineSeconds < 0 ? float.PositiveInfinity : r.offlineSeconds;
                    licence.DeserializeTicks();
                }

                // Saving before notifying means listeners see the certificate as already
                // persisted.
                SaveLicence();
                SendOnLicenceResponseRetrieved(licence, activationResponse);
            },
            e =>
            {
                /* error */
                Debug.Log("Licence validation failed:\r\n" + e);
                activeConnections--;
                // A failed request marks the manager offline, so IsAccessGranted falls back to the
                // offline grant.
                isOnline = false;
                SendOnLicenceServerConnectionFailed();
            });
    }

    public void SaveLicence()
    {
        // CheckLicence runs first, then listeners can adjust the certificate in
        // DoBeforeLicenceSave, and only then is it encoded. This order means their changes are
        // included in the stored string.
        licence.CheckLicence();
        SendDoBeforeLicenceSave(licence);
        licencePreference.DeviceValue = licence.EncodeToString();
    }

    /// <summary>
    /// Uses the same counter handling as CheckLicenceWithServer; the revoke call sends the
    /// certificate's encodedKey and deviceID.
    /// </summary>
    public void DeactivateLicence(LicenceCertificate licence = null)
    {
        if (licence == null)
        {
            licence = this.licence;
        }

        activeConnections++;
        totalConnections++;
        StartCoroutine(_deactivateLicence(licence));
    }

    private IEnumerator _deactivateLicence(LicenceCertificate licence)
    {
        yield return api.RevokeLicence(
            licence.encodedKey, licence.deviceID,
            r =>
            {
                /* success */
                activeConnections--;
                licence.Reset();
                SaveLicence();
                SendOnLicenceResponseRetrieved(licence, LicenceActivationResponse.Deactivated);
            },
            e =>
            {
                /* error */
                activeConnections--;
                // A failed revoke leaves isOnline and the certificate unchanged; only listeners
                // are told.
                SendOnLicenceServerConnectionFailed();
            });
    }
}
