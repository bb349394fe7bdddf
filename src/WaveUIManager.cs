/*
 * Shows a strip of wave panels, one per wave of the fight, and slides it as the next wave
 * approaches. LoadWavePanels builds the panels in wave order, numbered from 1, and each
 * onWaveSpawned removes the front panel, so panels must be loaded before spawning starts. Every
 * LateUpdate repositions the strip from percent_to_next_wave.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class WaveUIManager : MonoBehaviour
{
    [SerializeField]
    private WavePanel wave_panel_prefab;
    [SerializeField]
    private RectTransform parent_panel;
    [SerializeField]
    private WaveManager wave_manager;
    [SerializeField]
    private Vector2 min_position;
    [SerializeField]
    private Vector2 max_position;

    private List<WavePanel> wave_panels;

    private void Awake()
    {
        wave_panels = new List<WavePanel>();
        wave_manager.onWaveSpawned += OnWaveSpawned;
    }

    private void LateUpdate()
    {
        UpdatePosition(wave_manager.percent_to_next_wave);
    }

    private void OnWaveSpawned(Wave wave)
    {
        Destroy(wave_panels[0].gameObject);
        wave_panels.RemoveAt(0);
    }

    public void LoadWavePanels(FightInfo info)
    {
        int count = 0;

        foreach (Wave wave in info.spawns.waves_to_spawn)
        {
            WavePanel wave_panel = Instantiate(wave_panel_prefab, parent_panel);
            wave_panel.SetWave(wave, ++count);
            wave_panels.Add(wave_panel);
        }
    }

    private void UpdatePosition(float percent)
    {
        // A percent of 1, just after a wave starts, puts the strip at min_position, and it moves
        // toward max_position as the timer runs down to 0.
        parent_panel.anchoredPosition = Vector2.Lerp(max_position, min_position, percent);
    }
}
