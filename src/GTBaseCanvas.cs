/*
 * Tracks whether a Canvas is open and routes opening and closing to subclass hooks, each with an
 * instant and an animated form. Initialize runs its body once, at the latest from OnEnable. It
 * caches the Canvas and puts the view in its closed state before the subclass's own setup.
 * OpenIfPossible and CloseIfDisallowed ask the subclass, through CanBeOpened, whether it may be
 * open for the given navigation manager. onOpen fires before the open hook, and onClose fires
 * after the close hook.
 */
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public abstract class GTBaseCanvas : MonoBehaviour
{
    [Header("Order Settings")]
    public Canvas forceOrderAboveCanvas;

    [Header("Events")]
    public SimpleEvent onOpen;
    public SimpleEvent onClose;

    protected Canvas canvas;
    private  bool   initialized;
    private  bool   isOpen;

    protected abstract void OnInitialize();
    protected abstract bool CanBeOpened(GTNavigation navigationManager);
    protected abstract void DoOpenInstant();
    protected abstract void DoOpenAnimated();
    protected abstract void DoCloseAnimated();
    protected abstract void DoCloseInstant();

    public void Initialize()
    {
        if(!initialized)
        {
            initialized = true;
            canvas = GetComponent<Canvas>();
            // Starting from an instant close makes the visuals match isOpen, which is still false.
            DoCloseInstant();
            OnInitialize();
        }
    }

    public bool IsOpen()
    {
        return isOpen;
    }

    protected void Open(bool animated = false)
    {
        // A second Open is ignored, so onOpen fires only once for each change from closed to open.
        if(isOpen)
            return;

        isOpen = true;
        onOpen?.Invoke();
        if(animated)
        {
            DoOpenAnimated();
        }
        else
        {
            DoOpenInstant();
        }
    }

    protected void Close(bool animated = false)
    {
        if(!isOpen)
            return;

        if(animated)
        {
            DoCloseAnimated();
        }
        else
        {
            DoCloseInstant();
        }
        // With an animated close, the subclass's transition may still be running when IsOpen
        // already returns false.
        isOpen = false;
        onClose?.Invoke();
    }

    public bool OpenIfPossible(GTNavigation navigationManager, bool animated = true)
    {
        if(CanBeOpened(navigationManager))
        {
            Open(animated);
            return true;
        }
        else
        {
            // When opening is not allowed the canvas is closed; this does nothing if it is already
            // closed.
            Close(animated);
            return false;
        }
    }

    public bool CloseIfDisallowed(GTNavigation navigationManager, bool animated = true)
    {
        if(!CanBeOpened(navigationManager))
        {
            Close(animated);
            return true;
        }
        return false;
    }

    private void OnEnable()
    {
        Initialize();

        if(canvas.renderMode == RenderMode.ScreenSpaceCamera)
        {
            Camera camera = canvas.worldCamera;
            canvas.worldCamera = null;
            canvas.worldCamera = camera;
        }
    }
}
