/*
 * Returns an object to a stored local position, or turns off its Animator and tweens it and the
 * cube toward a target over 0.2 seconds.
 */
using UnityEngine;
using DG.Tweening;

public class FireMove : MonoBehaviour {

    public Transform target;
    public GameObject cube;
    public Vector3 BPos;
    void Start () {
        ani = gameObject.GetComponent<Animator>();
    }

    Animator ani;
    void OnEnable()
    {
        if (ani)
            ani.enabled = true;
    }

    void Update () {
	
	}

    public void SetInitPos()
    {
        gameObject.transform.localPosition = BPos;
    }
    public void MoveToTarget()
    {
        // The Animator is disabled so it does not override the tweened position; OnEnable turns it
        // back on.
        ani.enabled = false;
        cube.transform.localPosition = new Vector3(-120, 120, 0);
        cube.transform.DOLocalMove(Vector3.zero, 0.2f).SetEase(Ease.InCirc);

        gameObject.transform.DOLocalMove(target.localPosition, 0.2f).SetEase(Ease.InCirc);
    }
}
