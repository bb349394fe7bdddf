/*
 * Fight-screen unit button that also loads the unit into an ability button with a settable click
 * action, and shows the XP slider only when no stat is tracked.
 */
using UnityEngine;

public class FightUnitButton : TrackerUnitButton
{
    [SerializeField] private UnitAbilityButton ability_button;

    public override void SetButton(Unit new_unit)
    {
        ability_button.Load(new_unit, null);
        base.SetButton(new_unit);
    }

    public void SetAbilityOnClick(System.Action action)
    {
        ability_button.SetOnClick(action);
    }

    public override void SetTrackedStat(TrackedStat to_track)
    {
        base.SetTrackedStat(to_track);

        if (to_track == TrackedStat.none)
        {
            xp_slider.gameObject.SetActive(true);
        }
        else
        {
            xp_slider.gameObject.SetActive(false);
        }
    }

}
