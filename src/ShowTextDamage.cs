using TMPro;
using UnityEngine;

/// <summary>
/// A damage number over a fighter: it rises for a moment, then hides back into its pool. A negative
/// damage is healing and shows with a plus.
/// </summary>
public class ShowTextDamage : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtDamage;
    [SerializeField] private float timeShow = 1f;
    [SerializeField] private float speed = 100f;
    private float timeLeft;

    public void SetDamage(int damage)
    {
        txtDamage.text = damage > 0 ? "-" + damage : "+" + (-damage);
        txtDamage.color = damage > 0 ? Color.red : Color.green;
        timeLeft = timeShow;
    }

    private void Update()
    {
        transform.localPosition += Vector3.up * speed * Time.deltaTime;
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            gameObject.SetActive(false);
        }
    }
}
