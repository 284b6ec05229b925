/*
 * Outlines a UI graphic by drawing eight tinted, offset copies of its mesh behind the original,
 * building on Shadow's vertex copying.
 */
using UnityEngine;
using UnityEngine.UI;


[AddComponentMenu("UI/Effects/Graphic Outline")]
[RequireComponent(typeof(Graphic))]
public class GraphicOutline : Shadow
{
    [SerializeField, Tooltip("斜角系数")]
    float bevelAngleCoefficient = 0.7071f;
    public override void ModifyMesh(VertexHelper vh)
    {
        // No copies are added while the effect is inactive or when both offsets are zero.
        if (!IsActive() || (effectDistance.x == 0 && effectDistance.y == 0))
        {
            return;
        }

        var output = ListPool<UIVertex>.Get();
        vh.GetUIVertexStream(output);
        // Reserves room for the original plus eight copies, so the list grows only once.
        int shadowVertexCount = output.Count * 9;
        if (output.Capacity < shadowVertexCount)
        {
            output.Capacity = shadowVertexCount;
        }

        // Corner copies use the full effectDistance, while side copies use it scaled by the
        // coefficient. For example, a distance of (2, 2) with 0.7071 puts the sides at ±1.414.
        float x = effectDistance.x * bevelAngleCoefficient;
        float y = effectDistance.y * bevelAngleCoefficient;
        var start = 0;
        var end = output.Count;
        // Each call turns the block from start to end into a shadow and appends unmodified copies
        // after it. Moving start to the old end makes the next call work on those copies, so the
        // original mesh ends up last and draws on top.
        ApplyShadowZeroAlloc(output, effectColor, start, output.Count, effectDistance.x, effectDistance.y);
        start = end;
        end = output.Count;
        ApplyShadowZeroAlloc(output, effectColor, start, output.Count, x, 0);
        start = end;
        end = output.Count;
        ApplyShadowZeroAlloc(output, effectColor, start, output.Count, effectDistance.x, -effectDistance.y);
        start = end;
        end = output.Count;
        ApplyShadowZeroAlloc(output, effectColor, start, output.Count, 0, y);
        start = end;
        end = output.Count;
        ApplyShadowZeroAlloc(output, effectColor, start, output.Count, -effectDistance.x, effectDistance.y);
        start = end;
        end = output.Count;
        ApplyShadowZeroAlloc(output, effectColor, start, output.Count, -x, 0);
        start = end;
        end = output.Count;
        ApplyShadowZeroAlloc(output, effectColor, start, output.Count, -effectDistance.x, -effectDistance.y);
        start = end;
        end = output.Count;
        ApplyShadowZeroAlloc(output, effectColor, start, output.Count, 0, -y);

        // The helper is refilled from the combined triangle stream before the pooled list is
        // returned to the pool.
        vh.Clear();
        vh.AddUIVertexTriangleStream(output);
        ListPool<UIVertex>.Release(output);
    }

}
