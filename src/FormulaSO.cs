/*
 * Base asset type that maps a time value to a float through Get.
 */
using UnityEngine;

public abstract class FormulaSO : ScriptableObject
{
    public abstract float Get(float time);
}
