/*
 * Casts a component's transform to RectTransform, giving null when it is not one.
 */
using UnityEngine;

public static class ComponentExtension
{
    public static RectTransform rectTransform(this Component component)
    {
        return component.transform as RectTransform;
    }
}
