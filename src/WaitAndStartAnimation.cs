/*
 * Plays the attached Animation's default clip at Start and again every waitTime seconds for as
 * long as the component runs.
 */
using System.Collections;
using UnityEngine;

public class WaitAndStartAnimation : MonoBehaviour
{
    [SerializeField]
    private float waitTime;
    private Animation anim;

    private IEnumerator coroutine;

    private void Start()
    {
        anim = GetComponent<Animation>();
        coroutine = StartAnimation();
        StartCoroutine(coroutine);
    }

    IEnumerator StartAnimation()
    {
        while (true)
        {
            anim.Play();
            yield return new WaitForSeconds(waitTime);
        }
    }
}
