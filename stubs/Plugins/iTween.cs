// Stands in for the iTween tweening library. Only MoveTo(GameObject, Vector3, float), as BossAI3d calls it.
using UnityEngine;

/// <summary>A move in progress: the component slides its object in a straight line, then removes itself.</summary>
public class iTween : MonoBehaviour
{
    public Vector3 from;
    public Vector3 to;
    public float time;
    private float elapsed;

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = target.transform.position;
        tween.to = position;
        tween.time = time;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        transform.position = Vector3.Lerp(from, to, t);
        if (t >= 1f) Destroy(this);
    }
}
