/*
 * Pairs a chat message's text with its sender in Unity-serializable private fields.
 */
using UnityEngine;

[System.Serializable]
public class ChatAllModel
{
    [SerializeField] private From from;
    public From From { get => from; set => from = value; }
    [SerializeField] private string message;
    public string Message { get => message; set => message = value; }
}
