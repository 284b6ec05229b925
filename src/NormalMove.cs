/*
 * Each time it is enabled, resets its object to the local origin, turns it about Z toward a
 * target's local position and tweens it there linearly over 0.3 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class NormalMove: MonoBehaviour {
    public Transform target;
    	
	void Start () {
	
	}
    Vector3 oldPos;
    void OnEnable()
    {
        if (target)
        {
            gameObject.transform.localPosition = Vector3.zero;
            float angle = angle_360(gameObject.transform.localPosition, target.localPosition);
            // The +90 offset turns the object's local Y axis toward the target.
            gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, gameObject.transform.localEulerAngles.y, angle + 90);
            gameObject.transform.DOLocalMove(target.localPosition, 0.3f).SetEase(Ease.Linear);
        }
    }

	void Update () {

    }

    /// <summary>
    /// 计算从 from到 to的角度
    /// </summary>
    float angle_360(Vector3 from_, Vector3 to_)
    {
        // Angle of from − to in degrees, in (−180, 180]. For example, a target at (1,0) seen from
        // the origin gives x = −1, and acos(−1) is 180.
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
            // Coincident points give −90, which makes the Z rotation 0.
            return -90;
        }
    }
}
