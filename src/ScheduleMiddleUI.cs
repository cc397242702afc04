/*
 * Sizes the scrolling middle of the schedule at round start and plays an intro scroll. Layout
 * groups and content size fitters are switched on. One frame later the panel width is set from a
 * reference row's measured width, at least minScheduleWidth, and the scroll starts. The frame
 * after that, the layout components are switched off again. The scroll opens at the right end,
 * waits, then eases to the left end along a curve.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ScheduleMiddleUI : MonoBehaviour
{
    public float minScheduleWidth;
    public float scrollAnimationTime;
    public AnimationCurve scrollCurve;

    public ScrollRect scrollRect;

    public float waitScrollTime;

    public ScheduleRowMiddle dayIndicatorsRow;

    public StorageHelper storageHelperRow;
    public AgendaHelper agendaHelperRow;

    private ScheduleUI scheduleUI;

    private float animationTime;

    private void Awake()
    {
        GTSingletonBehaviour<GameEvents>.I.onRoundStarted += RoundStart;
        scheduleUI = GetComponentInParent<ScheduleUI>();
    }
    
    private void RoundStart()
    {
        // Layouts must be on before Unity rebuilds them, so the row width read on the next frame
        // is current.
        EnableLayoutGroups();
        
        scrollRect.horizontalNormalizedPosition = 1f;

        // Make sure to run on next frame
        GTRun.NextFrame(() =>
        {
            // The wall-panel labour row's width serves as the reference width.
            float scheduleWidth = scheduleUI.GetContractRowMiddle(BuildingMaterial.PrefabWanden, ContractType.Arbeidskracht).GetComponent<RectTransform>().sizeDelta.x;
            scheduleWidth = Mathf.Max(minScheduleWidth, scheduleWidth);
            
            // Make panel smaller than normal if needed
            GetComponent<RectTransform>().sizeDelta = new Vector2(scheduleWidth, GetComponent<RectTransform>().sizeDelta.y);
            
            StartCoroutine(ScrollAnimation());
            
            // Make sure layouts get updated before disabling them
            GTRun.NextFrame(DisableLayoutGroups);
        });
    }

    private void EnableLayoutGroups()
    {
        ContentSizeFitter[] fitters = GetComponentsInChildren<ContentSizeFitter>();

        GetComponentsInChildren<LayoutGroup>().ForEachItem(i =>
        {
            i.enabled = true;
        });

        fitters.ForEachItem(i =>
        {
            i.enabled = true;
        });
    }
    
    private void DisableLayoutGroups()
    {
        ContentSizeFitter[] fitters = GetComponentsInChildren<ContentSizeFitter>();
        LayoutGroup[] layout = GetComponentsInChildren<LayoutGroup>();

        fitters.ForEachItem(i =>
        {
            i.enabled = false;
        });
        layout.ForEachItem(i =>
        {
            i.enabled = false;
        });
    }

    private IEnumerator ScrollAnimation()
    {
        // Waits a frame so the size change applies before the position is set to the right end.
        yield return null;
        
        scrollRect.horizontalNormalizedPosition = 1f;
        yield return new WaitForSeconds(waitScrollTime);

        animationTime = 0f;

        while (animationTime <= scrollAnimationTime)
        {
            animationTime += Time.deltaTime;
            float progress = scrollCurve.Evaluate(animationTime / scrollAnimationTime);
            scrollRect.horizontalNormalizedPosition = 1f - progress;
            yield return null;
        }

        scrollRect.horizontalNormalizedPosition = 0f;
    }
    
    public ScheduleRowMiddle GetDayIndicatorsRow()
    {
        return dayIndicatorsRow;
    }

    public StorageHelper GetStorageHelperRow()
    {
        return storageHelperRow;
    }

    public AgendaHelper GetAgendaHelperRow()
    {
        return agendaHelperRow;
    }
}
