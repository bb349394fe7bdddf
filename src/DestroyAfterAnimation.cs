/*
 * The public Destroy() removes the whole game object this component sits on.
 */
using UnityEngine;

public class DestroyAfterAnimation : MonoBehaviour
{
    public void Destroy()
    {
        Destroy(gameObject);
    }
}
