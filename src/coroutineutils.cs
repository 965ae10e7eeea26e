/*
 * Reusable IEnumerable coroutines for the Coroutines runner. Each yields OnUpdate once per step
 * while active and OnExit last, and the runner keeps OnExit as its current output. Wait counts
 * down with RealTime.deltaTime, while StateMoving eases a transform using Time.deltaTime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CoroutineUtils {
    public static int OnUpdate = 1;
    public static int OnEnter = 2;
    public static int OnExit = 3;
    #region Public Functions
    public static IEnumerable Wait(float delayTime) {
        while (delayTime > 0) {
            delayTime -= RealTime.deltaTime;
            yield return OnUpdate;
        }
        yield return OnExit;
    }

    /// <summary>
    /// jump is a value copied at call time. When it is true and delayTime is positive, the
    /// coroutine exits on its first step without waiting.
    /// </summary>
    public static IEnumerable WaitOrJump(float delayTime, bool jump) {
        while (delayTime > 0) {
            if (jump) {
                yield return OnExit;
                yield break;
            }
            delayTime -= RealTime.deltaTime;
            yield return OnUpdate;
        }
        yield return OnExit;
    }

    public static IEnumerable StateMoving(GameObject go, Vector3 from, Vector3 to, float transitionTime) {
        Vector3 direction = to - from;
        float distance = direction.magnitude;
        direction = direction.normalized;
        for (float t = 0f; t < transitionTime; t +=Time.deltaTime) {
            float value = t / transitionTime;
            // Cosine ease: value = 1 - (cos(pi*t/T)*0.5 + 0.5) goes 0 at t=0, 0.5 at t=T/2 and
            // near 1 at the end, moving slowly at both ends.
            value = Mathf.Cos(value * Mathf.PI) * 0.5f + 0.5f;
            value = 1 - value;
            go.transform.localPosition = from + direction * distance * value;
            yield return OnUpdate;
        }
        // Snaps to the exact target, since the loop stops before t reaches transitionTime.
        go.transform.localPosition = to;
        yield return OnExit;
    }
    #endregion
}
