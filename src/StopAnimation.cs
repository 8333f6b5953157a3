/*
 * Turns the Animator on each time the object is enabled and off when EnableAnimation is called,
 * freezing it at that frame.
 */
using UnityEngine;

public class StopAnimation : MonoBehaviour
{
    Animator ani;
    void Awake()
    {
        ani = GetComponent<Animator>();
    }

    void OnEnable()
    {
        ani.enabled = true;
    }

    public void EnableAnimation()
    {
        ani.enabled = false;
    }
}
