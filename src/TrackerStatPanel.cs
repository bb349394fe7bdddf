/*
 * Builds a ranked list of the player's units by a tracked stat. On Start it creates one
 * TrackerUnitButton per unit and sorts them by value, highest first. The Next and Previous methods
 * cycle the scope or the stat. Each of them pushes the change to every button so its value is
 * recomputed, re-sorts the list and updates the label.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;


public class TrackerStatPanel : MonoBehaviour
{
    [SerializeField]
    TrackerUnitButton button_prefab;
    [SerializeField]
    Transform button_panel;

    [SerializeField]
    TrackerUnitButton.TrackedStat stat;
    [SerializeField]
    TrackerUnitButton.TrackScope scope;
    [SerializeField]
    TextMeshProUGUI scope_label;
    [SerializeField]
    TextMeshProUGUI stat_label;

    List<TrackerUnitButton> buttons;

    public void NextScope(){
        scope = Utilities.Next(scope);

        foreach( TrackerUnitButton button in buttons )
        {
            button.SetScope(scope);
        }
        Sort();
        scope_label.text = scope.ToString();
    }
    public void PreviousScope(){
        scope = Utilities.Previous(scope);
                
        foreach( TrackerUnitButton button in buttons )
        {
            button.SetScope(scope);
        }
        Sort();
        scope_label.text = scope.ToString();
    }

    
    public void NextStat(){
        stat = Utilities.Next(stat);

        foreach( TrackerUnitButton button in buttons )
        {
            button.SetTrackedStat(stat);
        }
        Sort();
        stat_label.text = stat.ToString();
    }
    public void PreviousStat(){
        stat = Utilities.Previous(stat);
                
        foreach( TrackerUnitButton button in buttons )
        {
            button.SetTrackedStat(stat);
        }
        Sort();
        stat_label.text = stat.ToString();
    }
   

    /// <summary>
    /// The list is created in Awake so it exists before Start builds the buttons.
    /// </summary>
    void Awake(){
        buttons = new List<TrackerUnitButton>();
    }

    void Start(){
        LoadStats();
        scope_label.text = scope.ToString();
        stat_label.text = stat.ToString();
    }

    void LoadStats()
    {
        // Clearing both the list and the panel's children makes each load start from scratch.
        buttons.Clear();
        Utilities.DestroyChildren(button_panel);
    
        foreach( Unit unit in GameManager.player.unit_list )
        {
            CreateButton(unit);
        }
        
        Sort();
    }


     void CreateButton(Unit unit)
     {
        TrackerUnitButton button = Instantiate(button_prefab, button_panel);
        button.SetButton(unit, stat, scope);
        buttons.Add(button);
     }


    /// <summary>
    /// Selection sort, highest first. Each pass swaps the largest remaining button into slot i and
    /// sends it to the end of the sibling order, so the children end up in descending order.
    /// Example: values 3, 9, 5 become 9, 5, 3.
    /// </summary>
    void Sort()
     {
        // An empty list has to return here, because the last line would index -1.
        if( buttons.Count == 0 ){
            return;
        }

        for(int i = 0; i < buttons.Count-1; i++)
        {
            int max_val_index = i;

            for(int j = (i+1); j < buttons.Count; j++)
            {
                if( buttons[max_val_index].value < buttons[j].value )
                {
                    max_val_index = j;
                }
            }

            Utilities.Swap(buttons, i, max_val_index);
            buttons[i].transform.SetAsLastSibling();
        }
        // The final element is never placed inside the loop, so it is moved last here.
        buttons[buttons.Count-1].transform.SetAsLastSibling();

        return;
    }
}
