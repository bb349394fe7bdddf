/*
 * Deactivates its game object in Start, after Awake and OnEnable have already run.
 */
using UnityEngine;

public class DisableOnStart : MonoBehaviour
{
    private void Start()
    {
        gameObject.SetActive(false);
    }
}
