/*
 * Each time the object is enabled, writes the shop's current and next odds for tiers 1 to 5 into
 * ten labels as percentages.
 */
using TMPro;
using UnityEngine;

public class UpdateInfoOnEnable : MonoBehaviour
{
    /// <summary>
    /// t1 to t5 show the current distribution, one label per tier in order.
    /// </summary>
    [SerializeField] TextMeshProUGUI t1;
    [SerializeField] TextMeshProUGUI t2;
    [SerializeField] TextMeshProUGUI t3;
    [SerializeField] TextMeshProUGUI t4;
    [SerializeField] TextMeshProUGUI t5;

    /// <summary>
    /// n1 to n5 show the next distribution in the same way.
    /// </summary>
    [SerializeField] TextMeshProUGUI n1;
    [SerializeField] TextMeshProUGUI n2;
    [SerializeField] TextMeshProUGUI n3;
    [SerializeField] TextMeshProUGUI n4;
    [SerializeField] TextMeshProUGUI n5;

    /// <summary>
    /// Values are read only on enable, so the labels do not follow changes while the object stays
    /// active; each number gets a percent sign, so 25 shows as 25%.
    /// </summary>
    private void OnEnable() {
        t1.text =  string.Format("{0}%", GameManager.shop.current_distribution.tier_1);
        t2.text =  string.Format("{0}%", GameManager.shop.current_distribution.tier_2);
        t3.text =  string.Format("{0}%", GameManager.shop.current_distribution.tier_3);
        t4.text =  string.Format("{0}%", GameManager.shop.current_distribution.tier_4);
        t5.text =  string.Format("{0}%", GameManager.shop.current_distribution.tier_5);

        n1.text =  string.Format("{0}%", GameManager.shop.next_distribution.tier_1);
        n2.text =  string.Format("{0}%", GameManager.shop.next_distribution.tier_2);
        n3.text =  string.Format("{0}%", GameManager.shop.next_distribution.tier_3);
        n4.text =  string.Format("{0}%", GameManager.shop.next_distribution.tier_4);
        n5.text =  string.Format("{0}%", GameManager.shop.next_distribution.tier_5);
    }
}
