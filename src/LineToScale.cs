/*
 * Stretches and rotates its object, in edit mode as well as play mode, so it spans from its own
 * local position to t_pos's local position. Distance sets the Y scale and direction sets the Z
 * rotation. Update repeats this whenever t_pos moves.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LineToScale : MonoBehaviour {

    public Transform t_pos;
    public float lineL=1;
    public float lineScale = 1;

	void Start () {
		
	}

    private void OnEnable()
    {
        DoTarget();
    }

    void DoTarget()
    {
        // For example, a distance of 3 with lineL 1.5 and lineScale 1 gives a Y scale of 2.
        float scaleY = Vector3.Distance(t_pos.localPosition, gameObject.transform.localPosition) / lineL * lineScale;
        gameObject.transform.localScale = new Vector3(gameObject.transform.localScale.x, scaleY, gameObject.transform.localScale.z);
        float angle = angle_360(gameObject.transform.localPosition, t_pos.localPosition);
        // The +90 offset points the object's local Y axis from itself toward t_pos.
        gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, gameObject.transform.localEulerAngles.y, (angle + 90f));
        oldPos = t_pos.localPosition;
        

    }

    private Vector3 oldPos;
	void Update () {
        if(oldPos != t_pos.localPosition)
        {
            DoTarget();
        }

	}

    /// <summary>
    /// 计算从 from到 to的角度
    /// </summary>
    float angle_360(Vector3 from_, Vector3 to_)
    {
        // Measures the angle of from − to in degrees, in (−180, 180]. For example, from (0,0) to
        // (0,1) gives x = 0 and y = −1; acos(0) is 90°, which is negated to −90.
        float x = from_.x - to_.x;
        float y = from_.y - to_.y;
        float len_xyMax = Mathf.Sqrt(Mathf.Pow(x, 2) + Mathf.Pow(y, 2));
        if (len_xyMax != 0)
        {
            float _angle = Mathf.Acos(x / len_xyMax);
            float nResult = 180 / (Mathf.PI / _angle);
            if (y < 0) nResult = -nResult;
            else if (y == 0 && x < 0) nResult = 180;
            return nResult;
        }
        else
        {
            // Coincident points give −90, which the +90 offset turns into a Z rotation of 0.
            return -90;
        }
    }
}
