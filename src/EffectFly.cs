/*
 * Flies its object along a parabolic arc from a start point to an end point over a given time,
 * using DOTween tweens that keep running after the call returns. Optionally the object turns along
 * its path, and optionally its scale pulses. SetPosition places the object at arc points in their
 * own space. SetPosition_3D first finds two cameras by name, then maps each arc point from the 2D
 * camera's world through screen space into the 3D camera's world. The tween closures read
 * startPos, endPos and durTime, which each call overwrites.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
public class EffectFly : MonoBehaviour {

    public bool isBig = false;
    public bool isDic = true;
    Vector3 startPos;
    Vector3 endPos;
    float durTime;

    Vector3 oldPos;
    public Camera camera_3d;
    public Camera camera_2d;
    /// <summary>
    /// This must run before ChangeTo3D, which reads both cameras.
    /// </summary>
    void SetCamera()
    {
        camera_3d = GameObject.Find("Camera_3D").GetComponent<Camera>();
        camera_2d = GameObject.Find("Camera_sweet").GetComponent<Camera>();
    }

    void OnEnable()
    {
         
    }

    public void SetPosition(Vector3 _startPos, Vector3 _endPos, float height,float _time)
    {   
         transform.position = _startPos;
        startPos = _startPos;
        endPos = _endPos;
        durTime = _time;

        if (isDic)
        {
            transform.LookAt(_endPos);
            // When LookAt leaves a yaw of exactly 0, the yaw is forced to 90.
            if (transform.localEulerAngles.y == 0)
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 90, transform.localEulerAngles.z);
            }
        }
        
        var oldScale = transform.localScale;
        // Drives a value from 0 to 1 over durTime with InSine easing, so the object starts slowly
        // and speeds up along the arc.
        DOTween.To((float value) =>
        {
            oldPos = transform.position;
            transform.position = EMath.Parabola(startPos, endPos, height, value);

            if (isDic)
            {
                // The object faces the position it just left, so its forward axis points back
                // along the path.
                transform.LookAt(oldPos);
                if (transform.localEulerAngles.y == 0)
                {
                    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 90, transform.localEulerAngles.z);
                }
            }

        }, 0, 1, durTime).SetEase(Ease.InSine);

        // Scale grows linearly to 1.5× oldScale over the first half of the time, then shrinks to
        // (1.5 − 0.85) = 0.65× over the second half. For example, an oldScale of 2 peaks at 3 and
        // ends at 1.3.
        if (isBig)
        {
                    DOTween.To((float value) =>
                    {
                        transform.localScale = oldScale * (1f + 0.5f * value);
                    }, 0, 1, durTime * 1f/2f).SetEase(Ease.Linear).OnComplete(() => {

                            DOTween.To((float value) =>
                            {
                                transform.localScale = oldScale * (1.5f - 0.85f * value);
                            }, 0, 1, durTime * 1f / 2f).SetEase(Ease.Linear);
                     });
        }
            
    }

    public void SetPosition_3D(Vector3 _startPos, Vector3 _endPos, float height, float _time)
    {
        SetCamera();
        transform.position = _startPos;
        startPos = _startPos;
        endPos = _endPos;
        durTime = _time;
        if (isDic)
        {
            transform.LookAt(_endPos);
            if (transform.localEulerAngles.y == 0)
            {
                transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 90, transform.localEulerAngles.z);
            }
        }
        var oldScale = transform.localScale;
        DOTween.To((float value) =>
        {
            oldPos = transform.position;
            // Same as SetPosition, except each arc point is converted from the 2D camera's world
            // before being assigned.
            transform.position = ChangeTo3D(EMath.Parabola(startPos, endPos, height, value));

            if (isDic)
            {
                transform.LookAt(oldPos);
                if (transform.localEulerAngles.y == 0)
                {
                    transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, 90, transform.localEulerAngles.z);
                }
            }

        }, 0, 1, durTime).SetEase(Ease.InSine);

        if (isBig)
        {
            DOTween.To((float value) =>
            {
                transform.localScale = oldScale * (1f + 0.5f * value);
            }, 0, 1, durTime * 1f / 2f).SetEase(Ease.Linear).OnComplete(() => {

                DOTween.To((float value) =>
                {
                    transform.localScale = oldScale * (1.5f - 0.85f * value);
                }, 0, 1, durTime * 1f / 2f).SetEase(Ease.Linear);
            });
        }
    }
    private Vector3 ChangeTo3D(Vector3 _pos)
    {      
        // WorldToScreenPoint returns the depth from the 2D camera as z. ScreenToWorldPoint on the
        // 3D camera then uses that z as the distance from itself.
        return camera_3d.ScreenToWorldPoint(camera_2d.WorldToScreenPoint(_pos));
    }

    void Update () {
	
	}
}
