/*
 * Applies a new local scale to a transform at once, with no animation.
 */
using UnityEngine;

public class UITweening : MonoBehaviour
{
    public static void ChangeSize(Transform transform, Vector3 newScale)
    {
        transform.localScale = newScale;
    }
}
