/*
 * Rebuilds a set of alignment displays from the player's current alignments: each update destroys
 * every existing display, empties the map and instantiates one prefab under the parent per
 * alignment. Awake creates the map, so UpdateAlignmentGroup must not run before Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlignmentGroupDisplay : MonoBehaviour
{
    [SerializeField] private Transform parent = null;
    [SerializeField] private AlignmentDisplay alignment_display_prefab = null;
    private Dictionary<Alignment.Type, AlignmentDisplay> displays = null;

    public void UpdateAlignmentGroup()
    {
        foreach(AlignmentDisplay display in displays.Values)
        {
            Destroy(display.gameObject);
        }
        displays.Clear();
        foreach(Alignment.Type type in GameManager.player.GetAlignments())
        {
            AddAlignmentDisplay(type);
        }
    }

    private void AddAlignmentDisplay(Alignment.Type type)
    {
        AlignmentDisplay display = Instantiate(alignment_display_prefab, parent);
        // Add throws if the same type appears twice in one rebuild.
        displays.Add(type, display);
        display.DisplayAlignment(type);
    }

    private void Awake()
    {
        displays = new Dictionary<Alignment.Type, AlignmentDisplay>();
    }
}
