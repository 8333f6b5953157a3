/*
 * Holds inspector references to a level label, HP and MP fill images and a name text, with no
 * behaviour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HPMPAttack : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtLv;
    [SerializeField] private Image sliderHP;
    [SerializeField] private Image sliderMP;
    [SerializeField] private Text txtName;
}
