/*
 * Unity serialization fills each private snake_case field from the key of the same name. Each
 * PascalCase property reads and writes that field with no checks or conversion, so EventType stays
 * the server's raw string.
 */
using UnityEngine;

/// <summary>
/// An event; EventType "world_boss", "collect", "rank" or another (generic task list).
/// </summary>
[System.Serializable]
public class EventModel
{
    [SerializeField] private string event_id;
    public string EventId
    {
        get { return event_id; }
        set { event_id = value; }
    }
    [SerializeField] private string event_type;
    public string EventType
    {
        get { return event_type; }
        set { event_type = value; }
    }
    [SerializeField] private string description;
    public string Description
    {
        get { return description; }
        set { description = value; }
    }
    [SerializeField] private string avatar;
    public string Avatar
    {
        get { return avatar; }
        set { avatar = value; }
    }
    [SerializeField] private Meta meta;
    public Meta Meta
    {
        get { return meta; }
        set { meta = value; }
    }
    /// <summary>
    /// The array keeps the order of the answer's task list.
    /// </summary>
    [SerializeField] private Task[] tasks;
    public Task[] Tasks
    {
        get { return tasks; }
        set { tasks = value; }
    }
    /// <summary>
    /// Its IsRewarded flag is an auto-property, so it is not filled from the answer and starts
    /// false until a screen sets it.
    /// </summary>
    [SerializeField] private Pass pass;
    public Pass Pass
    {
        get { return pass; }
        set { pass = value; }
    }
}
