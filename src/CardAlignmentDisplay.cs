/*
 * Shows one alignment icon on a card and plays particles while the player's units have that
 * alignment. The check runs in SetAlignment and again on each alignment update event while the
 * component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardAlignmentDisplay : MonoBehaviour
{
    [SerializeField]
    private Image image;
    [SerializeField]
    private ParticleSystem particles;

    /// <summary>
    /// Holds -1 until SetAlignment runs; alignment update events are compared against this value.
    /// </summary>
    private Alignment.Type type = (Alignment.Type)(-1);

    public void SetAlignment(Alignment.Type type)
    {
        this.type = type;
        Alignment alignment = GameManager.alignments.GetAlignment(type);
        image.sprite = alignment.icon;
        CheckPlayParticles(type);
    }

    private void CheckPlayParticles(Alignment alignment)
    {
        // Updates for any alignment other than this display's are ignored.
        if(type == alignment.type)
        {
            CheckPlayParticles(type);
        }
    }

    private void CheckPlayParticles(Alignment.Type type)
    {
        if (GameManager.player.units.HasAlignment(type))
        {
            particles.gameObject.SetActive(true);
            if (!particles.isPlaying) particles.Play();
        }
        else
        {
            if (particles.isPlaying) particles.Stop();
            particles.gameObject.SetActive(false);
        }
    }

    private void OnEnable()
    {
        GameManager.player.units.onAlignmentUpdated.AddListener(CheckPlayParticles);
    }

    private void OnDisable()
    {
        GameManager.player.units.onAlignmentUpdated.RemoveListener(CheckPlayParticles);
    }
}
