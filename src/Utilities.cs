/*
 * Static extension helpers used across gameplay. They cover grid neighbours, layer-mask tests,
 * angle-to-vector conversion, rect padding, child destruction, random picks, in-place list
 * shuffling and swapping, cyclic enum stepping, and integer powers. The physics queries collect
 * every collider in a circle or a rotated box and keep those carrying the requested component.
 * Tower range checks instead measure distance to each tower the fight manager holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Utilities
{
    /// <summary>
    /// Returns the four orthogonal neighbours in the order down, up, left, right, with no bounds
    /// check.
    /// </summary>
    public static List<Vector2Int> GetNeighbors(this Vector2Int home)
    {
        List<Vector2Int> list = new List<Vector2Int>();
        list.Add(home + Vector2Int.down);
        list.Add(home + Vector2Int.up);
        list.Add(home + Vector2Int.left);
        list.Add(home + Vector2Int.right);
        return list;
    }

    public static bool IsInLayerMask(this GameObject obj, LayerMask layermask)
    {
        // Tests the object's layer bit against the mask. For example, layer 3 gives 1 << 3 = 8,
        // which must be set in the mask.
        return ((1 << obj.layer) & layermask) != 0;
    }

    public static bool IsInLayerMask(this Collider2D obj, LayerMask layermask)
    {
        return ((1 << obj.gameObject.layer) & layermask) != 0;
    }

    public static Enemy GetEnemy(this GameObject obj)
    {
        return FightManager.GetEnemy(obj);
    }

    /// <summary>
    /// The angle is in degrees, counter-clockwise from the x axis: 90 gives (0, 1).
    /// </summary>
    public static Vector2 GetUnitVector(this float angle)
    {
        // Converts degrees to radians before taking the cosine and sine.
        return new Vector2((float)Math.Cos(angle * Math.PI / 180.0), (float)Math.Sin(angle * Math.PI / 180.0));
    }

    public static Rect GetPaddedRect(this Rect rect, float pad)
    {

        // Each dimension must be at least twice the pad. A width of 10 with a pad of 4 leaves a
        // width of 2.
        if (rect.width < pad * 2f || rect.height < 2f * pad)
        {
            throw new Exception("Rect too small to be padded.");
        }
        return new Rect(rect.x + pad, rect.y + pad, rect.width - (2f * pad), rect.height - (2f * pad));
    }

    public static void DestroyChildren(this Transform transform)
    {
        // Iterating backward keeps each index valid. Destroy is deferred until the end of the
        // frame, so childCount does not drop during this loop.
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    public static T GetRandom<T>(this IReadOnlyList<T> list)
    {
        // The integer Random.Range excludes its upper bound, so the index stays below Count. An
        // empty list makes the indexer throw.
        return list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T GetRandomFromEnumerable<T>(this IEnumerable<T> enumerable)
    {
        // Count() and ElementAt each walk the enumerable, so it is enumerated twice.
        return enumerable.ElementAt(UnityEngine.Random.Range(0, enumerable.Count()));
    }

    public static List<Enemy> GetEnemiesWithinRange(Vector2 position, float radius)
    {
        return Utilities.OverlapCircleCastAll<Enemy>(position, radius, 128);
    }

    public static List<Enemy> GetEnemiesWithinRectangle(Vector2 start, Vector2 end, float width)
    {
        // The box is centred on the segment's midpoint. Its height is the segment length and its
        // width runs across it. The angle turns the box's up axis onto the segment, so (0,0) to
        // (2,0) gives centre (1,0), size (width, 2) and angle -90.
        Vector2 center = (start + end) / 2f;
        Vector2 size = new Vector2(width, (end - start).magnitude);
        float angle = Vector2.SignedAngle(Vector2.up, end - start);
        return OverlapBoxCastAll<Enemy>(center, size, angle, 128);
    }

    public static List<Tower> GetTowersWithinRange(Vector2 position, float radius)
    {
        // This uses transform positions rather than physics, and the radius is inclusive.
        return Singleton<FightManager>.instance.towers.Where(a => Vector2.Distance(a.transform.position, position) <= radius).ToList();
    }

    public static T OverlapCircleCast<T>(Vector2 position, float radius, LayerMask layers) where T : Component
    {
        Collider2D coll = Physics2D.OverlapCircle(position, radius, layers.value);
        if (coll != null)
        {
            // If the found collider lacks T, this returns null.
            return coll.GetComponent<T>();
        }
        return default;
    }

    public static List<T> OverlapCircleCastAll<T>(Vector2 position, float radius, LayerMask layers) where T : Component
    {
        Collider2D[] colliders = Physics2D.OverlapCircleAll(position, radius, layers.value);

        List<T> output = new List<T>();
        for (int i = 0; i < colliders.Length; i++)
        {
            T component = colliders[i].GetComponent<T>();
            // Colliders without the component are skipped, so the result can be shorter than the
            // overlap.
            if (component != null)
            {
                output.Add(component);
            }
        }
        return output;
    }

    public static List<T> OverlapBoxCastAll<T>(Vector2 position, Vector2 size, float angle, LayerMask layers) where T : Component
    {
        Collider2D[] colliders = Physics2D.OverlapBoxAll(position, size, angle, layers.value);

        List<T> output = new List<T>();
        for(int i = 0; i < colliders.Length; i++)
        {
            T component = colliders[i].GetComponent<T>();
            if (component != null)
            {
                output.Add(component);
            }
        }
        return output;
    }


    /// <summary>
    /// Fisher–Yates shuffle done in place. The same list is returned for chaining.
    /// </summary>
    public static List<T> Shuffle<T>(this List<T> list)
    {
        int i = list.Count;
        while(i > 1) 
        {
            i--;
            int swap_target = UnityEngine.Random.Range(0, i + 1);
            T target_element = list[swap_target];
            list[swap_target] = list[i];
            list[i] = target_element;
        }
        return list;
    }

    /// <summary>
    /// Swaps the two elements in place and returns the same list.
    /// </summary>
    public static List<T> Swap<T>(this List<T> list, int index_a, int index_b)
    {
        if(index_a >= list.Count || index_b >= list.Count)
        {
            throw new System.IndexOutOfRangeException();
        }
        T swap = list[index_a];
        list[index_a] = list[index_b];
        list[index_b] = swap;
        return list;
    }

    /// <summary>
    /// Will return next in list, returns first if at end of list
    /// </summary>
    public static T Next<T>(this T value) where T : Enum
    {
        T[] values = (T[])Enum.GetValues(value.GetType());
        int index = (Array.IndexOf(values, value) + 1);
        // Wraps around, so the last declared value steps to the first.
        return values.Length == index ? values[0] : values[index];
    }

    /// <summary>
    /// Will return previous in list, returns last if at beginning of list
    /// </summary>
    public static T Previous<T>(this T value) where T : Enum
    {
        T[] values = (T[])Enum.GetValues(value.GetType());
        int index = (Array.IndexOf(values, value) - 1);
        // Wraps around, so the first declared value steps to the last.
        return -1 == index ? values[values.Length - 1] : values[index];
    }

    /// <summary>
    /// Exponentiation by squaring. For 3^5 (binary 101), ret becomes 3 while x goes to 9 and then
    /// 81, and ret ends at 3 * 81 = 243. For a negative pow, 1 / x is integer division, so the base
    /// stays nonzero only for x of 1 or -1.
    /// </summary>
    public static int IntPow(int x, int pow)
    {
        if (pow < 0)
        {
            x = 1 / x;
            pow = -pow;
        }
        int ret = 1;
        while (pow != 0)
        {
            if ((pow & 1) == 1)
                ret *= x;
            x *= x;
            pow >>= 1;
        }
        return ret;

    }
}
