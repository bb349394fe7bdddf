/*
 * Fills one UI panel that describes an upcoming wave: its number, the enemy name shown only on
 * boss waves, one icon per elite bonus, and a boss or wave description handed to
 * AutoDescriptionPanel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class WavePanel : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI count;
    [SerializeField]
    private TextMeshProUGUI text;
    [SerializeField]
    private Transform icon_transform;
    [SerializeField]
    private Image image_prefab;
    [SerializeField]
    private AutoDescriptionPanel auto_description;
    
    public void SetWave(Wave wave, int count)
    {
        this.count.text = count.ToString();
        text.enabled = wave.attribute == Wave.Attribute.Boss;
        // The first enemy of the first group stands for the whole wave here and in the description
        // below, so the wave needs at least one group holding at least one enemy.
        text.text = wave.groups_to_spawn[0].enemies_to_spawn[0].info.name;
        foreach(EliteBonus buff in wave.elite_buffs)
        {
            Image image = Instantiate(image_prefab, icon_transform);
            image.sprite = buff.icon;
        }

        if (wave.attribute == Wave.Attribute.Boss)
            auto_description.AddBossDescription(wave.groups_to_spawn[0].enemies_to_spawn[0]);
        else
            auto_description.AddWaveDescription(wave.groups_to_spawn[0].enemies_to_spawn[0], wave.enemy_count, wave.elite_buffs);
    }
}
