/*
 * Shows one pip per alignment rank up to last_bonus. Bonus ranks are coloured at a third of the
 * alignment colour, and pips are filled up to the player's current rank.
 */
using UnityEngine;

public class PipAlignmentDisplay : AlignmentDisplay {
    [SerializeField] protected Pip[] pips;

    protected override void DisplayAlignment(Alignment alignment) {
        icon.sprite = alignment.icon;
        // A player without any unit of this alignment counts as rank 0, so no pip is filled.
        int rank = GameManager.player.units.HasAlignment(alignment.type) ? GameManager.player.GetAlignmentRank(alignment.type) : 0;
        for(int i = alignment.last_bonus; i < pips.Length; i++) { pips[i].gameObject.SetActive(false); }
        for(int i = 0; i < alignment.last_bonus; i++) {
            pips[i].gameObject.SetActive(true);
            pips[i].SetBonusColor(new Color(alignment.color.r/3, alignment.color.g/3, alignment.color.b/3, 1));
            // IsBonus takes a 1-based rank, so pip i stands for rank i+1. For example, last_bonus
            // 6 with rank 3 shows six pips and fills the first three.
            pips[i].SetBonus(alignment.IsBonus(i+1));
            pips[i].SetFill(i < rank);
        }
    }
}
