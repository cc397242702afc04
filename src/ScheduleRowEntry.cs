/*
 * Base for one day cell in a schedule row; Setup stores the owning row and the date for
 * subclasses.
 */
using UnityEngine;

public class ScheduleRowEntry : MonoBehaviour
{
    public Date Date => date;
    
    protected ScheduleRowMiddle scheduleRow;

    protected Date date;

    public virtual void Setup(ScheduleRowMiddle scheduleRow, Date date)
    {
        this.scheduleRow = scheduleRow;
        this.date = date;
    }
}
