/*
 * Animates a chest image from its current position and scale toward a target transform and full
 * scale, then hides it and raises Completed. SetAnimation shows the container, loads the sprite
 * from Resources under "Chests/", resets time and starts WaiteAnim. WaiteAnim waits one frame,
 * captures the start values, optionally waits FreezDuration, then sets _enable. Update then
 * advances normalized time each frame until it reaches 1. Disabling the object stops the pending
 * coroutine and the animation.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BoxWin : MonoBehaviour
{
    public float FreezDuration;

    [Space]
    public bool UseAnimationScale;
    public bool UseAnimationPosition;

    
    public float AnimationDuration = 5.0f;


    [Space]
    public Transform Container;
    public Image Box;

    Vector3 StartScale;
    Vector3 StartPotition;

    Transform _toTransform;
    bool _enable;
    float _time;

   
    [Space]
    public bool TestMode = false;

    public Action Completed;

    public void SetAnimation(Transform toTransform, string spriteName)
    {
        Container.gameObject.SetActive(true);

        _toTransform = toTransform;
        Box.sprite = Resources.Load<Sprite>("Chests/" + spriteName);
        _time = 0.0f;

        StartCoroutine(WaiteAnim());
    }

    void OnDisable()
    {
        StopAllCoroutines();
        _enable = false;
    }

    void AnimationPosition(float timeAnim)
    {
        if (!UseAnimationPosition) return;

        float ease = EasingFunction.EaseInOutCubic(0.0f, 1.0f, timeAnim);
        Container.position = Vector3.Lerp(StartPotition, _toTransform.position, ease);
    }

    void AnimationScale(float timeAnim)
    {
        if (!UseAnimationScale) return;

        float ease = EasingFunction.EaseInCubic(0.0f, 1.0f, timeAnim);
        Container.localScale = Vector3.Lerp(StartScale, Vector3.one, ease);
    }

    void Update()
    {
        if (!_enable) return;


        // Time is normalized to the duration: with AnimationDuration 5, about 2.5 seconds of
        // frames bring _time to 0.5.
        _time += Time.deltaTime / AnimationDuration;

        AnimationPosition(_time);
        AnimationScale(_time);

        if (_time >= 1.0f)
        {
            _enable = false;
            Container.gameObject.SetActive(false);

            if (Completed != null) Completed();
        }
    }

   public IEnumerator WaiteAnim()
    {
        yield return null;

        // Start values are captured here rather than in SetAnimation, one frame after the
        // container was activated.
        StartScale = Container.localScale;
        StartPotition = Container.position;

        if (FreezDuration > 0.0f) yield return new WaitForSeconds(FreezDuration);

        _enable = true;
    }
}
