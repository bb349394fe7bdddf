/*
 * On Awake, replaces the renderer's material with a fresh copy so that edits stay on this object.
 */
using UnityEngine;

public class CopyMaterial : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sprite;

    private void Awake()
    {
        sprite.material = Instantiate(sprite.material);
    }
}
