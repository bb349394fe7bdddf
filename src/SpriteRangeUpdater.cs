/*
 * Empty MonoBehaviour with no members.
 */
using UnityEngine;

public class SpriteRangeUpdater : MonoBehaviour
{
 
}
