/*
 * Keeps a panel of alignment displays in step with the player: Awake builds one display per
 * current alignment and then listens for alignment updates. On each update the alignment's rank
 * decides the change, adding a display when the rank is above zero and none is loaded, and
 * removing it when the rank is zero. The map from type to display is the record of what is on
 * screen, so displays must only be added or removed through LoadAlignment and UnloadAlignment.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AlignmentPanel : MonoBehaviour
{
    [SerializeField] private AlignmentDisplay display = null;
    [SerializeField] private Transform content = null;
    private Dictionary<Alignment.Type, AlignmentDisplay> loaded_alignments;

    private void Awake()
    {
        loaded_alignments = new Dictionary<Alignment.Type, AlignmentDisplay>();
        LoadAlignments();
        GameManager.player.units.onAlignmentUpdated.AddListener(CheckAlignment);
    }

    private void LoadAlignments()
    {
        // Clears anything already under the content transform, so the panel holds only what this
        // rebuild creates.
        content.DestroyChildren();
        loaded_alignments.Clear();

        foreach (Alignment.Type type in GameManager.player.GetAlignments())
        {
            LoadAlignment(type);
        }
    }

    private void LoadAlignment(Alignment.Type type)
    {
        AlignmentDisplay new_display = Instantiate(display, content);
        new_display.DisplayAlignment(type);
        loaded_alignments.Add(type, new_display);
    }

    private void UnloadAlignment(Alignment.Type type)
    {
        Destroy(loaded_alignments[type].gameObject);
        loaded_alignments.Remove(type);
    }

    private void CheckAlignment(Alignment alignment)
    {
        int rank = GameManager.player.GetAlignmentRank(alignment.type);

        // At most one branch runs: after a load the rank is above zero, so the unload test fails.
        if (!loaded_alignments.ContainsKey(alignment.type) && rank > 0)
        {
            LoadAlignment(alignment.type);
        }
        if (loaded_alignments.ContainsKey(alignment.type) && rank == 0)
        {
            UnloadAlignment(alignment.type);
        }
    }

    private void OnDestroy()
    {
        // GameManager.player is reached only while the singleton still exists.
        if(Singleton<GameManager>.has_instance) GameManager.player.units.onAlignmentUpdated.RemoveListener(CheckAlignment);
    }
}
