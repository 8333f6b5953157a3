using UnityEngine;

/// <summary>
/// A star thrown out by a cleared cell: it flies from the cell to its target (a bar or an avatar)
/// and hides back into its pool on arrival.
/// </summary>
public class StarExplosin : MonoBehaviour
{
    private Vector3 posTarget;
    private float speed;
    private bool IsMove;

    public void SetPosition(Vector3 posStart, Vector2 posTarget, float speed)
    {
        transform.localPosition = posStart;
        this.posTarget = posTarget;
        this.speed = speed;
    }

    public void StarMove()
    {
        IsMove = true;
    }

    private void Update()
    {
        if (!IsMove)
        {
            return;
        }
        transform.localPosition = Vector3.MoveTowards(transform.localPosition, posTarget, speed * Time.deltaTime);
        if (Vector3.Distance(transform.localPosition, posTarget) < 0.1f)
        {
            IsMove = false;
            gameObject.SetActive(false);
        }
    }
}
