/*
 * Draws one alignment as a circular progress ring. The player's rank fills the ring as a fraction
 * of the alignment's highest bonus rank, and a marker bar sits around the ring at each bonus rank:
 * tinted if reached, white if not. The display subscribes to the player's alignment-update event
 * in Awake. It redraws only when the updated alignment has the type it last drew, and it
 * unsubscribes when destroyed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class AlignmentCircleDisplay : AlignmentDisplay
{
    [SerializeField]
    private Image fill_image;
    [SerializeField]
    private Image[] bars;
    [SerializeField]
    private AutoDescriptionPanel description;
    [SerializeField]
    private TextMeshProUGUI count;

    /// <summary>
    /// Type of the alignment last drawn. UpdateAlignment compares incoming updates against it to
    /// ignore other alignments.
    /// </summary>
    private Alignment.Type type;

    private void Awake()
    {
        GameManager.player.units.onAlignmentUpdated.AddListener(UpdateAlignment);
    }

    protected override void DisplayAlignment(Alignment alignment)
    {
        type = alignment.type;
        icon.sprite = alignment.icon;

        int rank = GameManager.player.GetAlignmentRank(alignment.type);
        int max = alignment.last_bonus;

        description.Clear();
        description.AddDescription(alignment);

        foreach (Image img in bars)
        {
            img.enabled = false;
        }
        count.color = alignment.color;
        count.text = $"{rank}";
        // For example, rank 3 with a last bonus of 6 gives a half-filled ring.
        fill_image.fillAmount = rank / (float)max;

        int toggled = 0;

        // At or past the last bonus the ring takes the alignment color, and no markers show
        // because all bars were hidden above.
        if (rank >= max)
        {
            fill_image.color = alignment.color;
            return;
        }

        fill_image.color = Color.white;

        // Reached bonus ranks (0 through rank) get colored markers first, then the loop below adds
        // white markers for ranks still ahead. Markers therefore take bars in rank order, so bars
        // needs at least as many entries as there are bonus ranks.
        for (int i = 0; i <= rank; i++)
        {
            if (alignment.IsBonus(i))
            {
                bars[toggled].enabled = true;
                bars[toggled].color = alignment.color;
                // Rank i of max sits at i * 360 / max degrees; for example, rank 2 of 6 sits at
                // 120 degrees.
                bars[toggled].transform.localRotation = Quaternion.Euler(0, 190, i * 360f / max);
                toggled++;
            }
        }

        for (int i = rank + 1; i < max; i++)
        {
            if (alignment.IsBonus(i))
            {
                bars[toggled].enabled = true;
                bars[toggled].color = Color.white;
                bars[toggled].transform.localRotation = Quaternion.Euler(0, 190, i * 360f / max);
                toggled++;
            }
        }
    }

    private void UpdateAlignment(Alignment alignment)
    {
        if (alignment.type == type) { 
            DisplayAlignment(alignment);
        }
    }

    private void OnDestroy()
    {
        // Skips removing the listener when no GameManager instance exists, so teardown does not
        // reach for a missing singleton.
        if (Singleton<GameManager>.has_instance) GameManager.player.units.onAlignmentUpdated.RemoveListener(UpdateAlignment);
    }
}
