/*
 * A serializable record of a character's part in an event: start and end date strings, a pass
 * flag, its progress and the event itself.
 */
using System;
using UnityEngine;
[Serializable]
public class CharacterEvent
{
    [SerializeField] string start_date;
    [SerializeField] string end_date;
    [SerializeField] bool active_pass;
    [SerializeField] EventProgress progress;
    /// <summary>
    /// The @ prefix lets the keyword event be used as a field name, and Unity serializes the field
    /// as event.
    /// </summary>
    [SerializeField] EventModel @event;

    public string StartDate
    {
        get { return start_date; }
        set { start_date = value; }

    }
    public string EndDate
    {
        get { return end_date; }
        set { end_date = value; }

    }
    public bool ActivePass
    {
        get { return active_pass; }
        set { active_pass = value; }

    }
    public EventProgress Progress
    {
        get { return progress; }
        set { progress = value; }

    }
    public EventModel Event
    {
        get { return @event; }
        set { @event = value; }

    }
}
