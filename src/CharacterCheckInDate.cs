/*
 * A serializable record that pairs a check-in id with an integer date value, each behind a plain
 * get/set property.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterCheckInDate
{
    [SerializeField] string character_check_in_date_id;
    [SerializeField] int date;

    public string CharacterCheckInDateId
    {
        get { return character_check_in_date_id; }
        set { character_check_in_date_id = value; }

    }
    public int Date
    {
        get { return date; }
        set { date = value; }

    }
}
