/*
 * Moves between two points in a straight line and adds a parabolic lift, which is zero at t = 0
 * and t = 1 and equals height at t = 0.5.
 */
using UnityEngine;
using DG.Tweening;

public class EMath
{
    public static Vector3 Parabola(Vector3 start, Vector3 end, float height, float t)
    {
        float ArcHeight(float x)
        {
            // This is 4h(x − x²). For h = 2 and x = 0.5 it gives 4·2·0.25 = 2.
            return 4 * (-height * x * x + height * x);
        }

        Vector3 vector3 = Vector3.Lerp(start, end, t);
        return new Vector3(vector3.x, vector3.y,ArcHeight(t) + Mathf.Lerp(start.z, end.z, t)) ;
    }
    public static Vector2 Parabola(Vector2 start, Vector2 end, float height, float t)
    {
        float ArcHeight(float x)
        {
            return 4 * (-height * x * x + height * x);
        }

        // Only y carries the arc here, whereas the Vector3 version lifts z.
        return new Vector2(Vector2.Lerp(start, end, t).x, ArcHeight(t) + Mathf.Lerp(start.y, end.y, t));
    }
}
