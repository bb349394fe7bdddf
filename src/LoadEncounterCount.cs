/*
 * On each enable, shows the next encounter number out of the final one. An encounter_count of 2
 * and a final of 10 give "Encounter 3/10".
 */
using TMPro;
using UnityEngine;

public class LoadEncounterCount : MonoBehaviour {
    [SerializeField]
    private TextMeshProUGUI count;

    private void OnEnable() {
        count.text = $"Encounter {GameManager.encounter_count + 1}/{GameManager.final_encounter}";
    }
}
