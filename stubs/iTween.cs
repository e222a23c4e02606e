// Stand-in for the iTween tween plug-in, which no registry serves. Only ScaleTo: it moves an
// object's localScale in a straight line to the target over that many seconds of game time; a
// newer ScaleTo on the same object replaces one still running.
using UnityEngine;

public class iTween : MonoBehaviour
{
    Vector3 from, to;
    float time, elapsed;

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        iTween tween = target.GetComponent<iTween>() ?? target.AddComponent<iTween>();
        tween.from = target.transform.localScale;
        tween.to = scale;
        tween.time = time;
        tween.elapsed = 0f;
    }

    void Update()
    {
        if (elapsed >= time) return;
        elapsed = System.Math.Min(elapsed + Time.deltaTime, time);
        transform.localScale = from + (to - from) * (elapsed / time);
    }
}
