/*
 * Unity serialization fills the private snake_case field, and the PascalCase property only renames
 * it for callers.
 */
using UnityEngine;

/// <summary>
/// Answer of /event/getListEvent.
/// </summary>
[System.Serializable]
public class CharacterEventWrapper
{
    [SerializeField] private CharacterEvent[] character_events;
    public CharacterEvent[] CharacterEvents
    {
        get { return character_events; }
        set { character_events = value; }
    }
}
