/*
 * Coroutine helpers that tween a GameObject's local position or scale, or the colour of a sprite,
 * UI element, TextMesh or particle system, over a given number of seconds, plus a per-frame
 * rotation step. Each tween keeps a progress value t that grows by frame time divided by duration
 * and yields once per frame until t reaches 1. Lerp clamps t, so each lerping tween ends exactly
 * on its target. As IEnumerators they run under StartCoroutine, and the two shake helpers put the
 * object back where it started when they finish.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;

public class Action : MonoBehaviour {

    /// <summary>
    /// Lerps from the position read at the start, but adds Time.fixedDeltaTime on every yielded
    /// frame. The frame count therefore depends only on duration and the fixed step: a 0.02 s step
    /// and a duration of 1 take about 50 frames.
    /// </summary>
    public static IEnumerator MoveWithFixedTime(GameObject gameObject, Vector3 position, float duration)
    {
        Vector3 startPosition = gameObject.transform.localPosition;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.fixedDeltaTime / duration;
            gameObject.transform.localPosition = Vector3.Lerp(startPosition, position, t);

            yield return null;
        }

      

    }

    /// <summary>
    /// Driven by real frame time. A duration of 0 makes t infinite on the first frame, so the
    /// object jumps straight to the target.
    /// </summary>
    public static IEnumerator Move(GameObject gameObject, Vector3 position, float duration)
    {
        Vector3 startPosition = gameObject.transform.localPosition;       

        float t = 0f;
        while (t < 1f) {
            t += Time.deltaTime / duration;
            gameObject.transform.localPosition = Vector3.Lerp(startPosition, position, t);

            yield return null;
        }
    }

    /// <summary>
    /// RGB is forced to white and only alpha moves from its current value. The colour is written
    /// after t advances, so the last frame lands on the target alpha.
    /// </summary>
    public static IEnumerator FadeTo(GameObject obj, float aValue, float aTime)
    {
        float alpha = obj.GetComponent<SpriteRenderer>().color.a;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / aTime;
            Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(alpha, aValue, t));
            obj.GetComponent<SpriteRenderer>().color = newColor;

            yield return null;
        }
    }


    /// <summary>
    /// As in the sprite overload, a UI Image turns white and only its alpha is tweened.
    /// </summary>
    public static IEnumerator FadeTo(Image image, float aValue, float aTime)
    {
        float alpha = image.color.a;      

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / aTime;
            Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(alpha, aValue, t));
            image.color = newColor;

            yield return null;
        }
    }

    /// <summary>
    /// Rereads the Image's current RGB every frame and keeps it, tweening only alpha.
    /// </summary>
    public static IEnumerator FadeToWithColor(Image image, float aValue, float aTime)
    {
        float alpha = image.color.a;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / aTime;
            Color newColor = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(alpha, aValue, t));
            image.color = newColor;

            yield return null;
        }
    }

    /// <summary>
    /// A UI Text turns white and only its alpha is tweened.
    /// </summary>
    public static IEnumerator FadeTo(Text text, float aValue, float aTime)
    {
        float alpha = text.color.a;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / aTime;
            Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(alpha, aValue, t));
            text.color = newColor;

            yield return null;
        }
    }

    /// <summary>
    /// Unlike the Text overload, this keeps the TextMesh's current RGB.
    /// </summary>
    public static IEnumerator FadeTo(TextMesh text, float aValue, float aTime)
    {
        float alpha = text.color.a;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / aTime;
            Color newColor = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(alpha, aValue, t));
            text.color = newColor;

            yield return null;
        }
    }

    /// <summary>
    /// Targets are given in 0–255 and divided by 255, so r = 255 maps to 1. Alpha always goes to
    /// fully opaque, whatever value it starts from.
    /// </summary>
    public static IEnumerator ChangeColorTo(GameObject obj, float r, float g, float b, float duration)
    {
        float _r = obj.GetComponent<SpriteRenderer>().color.r;
        float _g = obj.GetComponent<SpriteRenderer>().color.g;
        float _b = obj.GetComponent<SpriteRenderer>().color.b;
        float alpha = obj.GetComponent<SpriteRenderer>().color.a;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / duration;
            Color newColor = new Color(Mathf.Lerp(_r, r / 255, t), Mathf.Lerp(_g, g / 255, t), Mathf.Lerp(_b, b / 255, t), Mathf.Lerp(alpha, 1, t));
            obj.GetComponent<SpriteRenderer>().color = newColor;

            yield return null;
        }
    }

    /// <summary>
    /// Sets startColor to white with a tweened alpha, so the change reaches particles emitted after
    /// each frame's update.
    /// </summary>
    public static IEnumerator FadeTo(ParticleSystem obj, float aValue, float aTime)
    {
        float alpha = obj.startColor.a;

        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / aTime;
            Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(alpha, aValue, t));
            obj.startColor = newColor;
            yield return null;
        }
    }

    /// <summary>
    /// Each frame lerps from the current scale, not the starting one, while t also grows. Most of
    /// the change therefore happens early, and the scale equals the target once t reaches 1.
    /// </summary>
    public static IEnumerator ZoomTo(GameObject obj, Vector3 scale, float duration)
    {          
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / duration;
            obj.transform.localScale = Vector3.Lerp(obj.transform.localScale, scale, t);

            yield return null;
        }
    }


    /// <summary>
    /// Uses the same current-value easing as ZoomTo, applied to local position.
    /// </summary>
    public static IEnumerator MoveTo(GameObject obj, Vector3 target, float duration)
    {
        float t = 0f;
        while (t < 1f)
        {
            t += Time.deltaTime / duration;
            obj.transform.localPosition = Vector3.Lerp(obj.transform.localPosition, target, t);

            yield return null;
        }
    }

    /// <summary>
    /// Built to be called every frame. LookRotation points from target toward obj with forward as
    /// up, and zeroing x and y keeps only the z and w parts. Slerp then moves deltaTime*8 of the
    /// way on each call, about 0.13 at 60 fps.
    /// </summary>
    public static void RotateAgainstObject(GameObject obj, GameObject target)
    {
        Quaternion newRotation = Quaternion.LookRotation(obj.transform.position - target.transform.position, Vector3.forward);
        newRotation.x = 0;
        newRotation.y = 0;
        obj.transform.rotation = Quaternion.Slerp(obj.transform.rotation, newRotation, Time.deltaTime * 8);
    }

    /// <summary>
    /// Offsets are scaled by deltaTime, so they add up to a random drift of about shakeAmount units
    /// per second. The start position is restored at the end.
    /// </summary>
    public static IEnumerator DoShake(GameObject obj, float shakeAmount, float duration)
    {
        Vector3 startPosition = obj.transform.localPosition;
        
        float t = 0f;
        while(t < 1f)
        {
            t += Time.deltaTime / duration;
            obj.transform.localPosition += Random.insideUnitSphere * shakeAmount * Time.deltaTime;

            yield return null;
            
        }

        obj.transform.localPosition = startPosition;

    }

    /// <summary>
    /// Only x jitters, by up to shakeAmount from the current position each frame. Passing the value
    /// through a Vector2 sets z to 0 during the shake, and the last line restores the full start
    /// position.
    /// </summary>
    public static IEnumerator DoShakeX(GameObject obj, float shakeAmount, float duration)
    {
        Vector3 startPosition = obj.transform.localPosition;
        float t = 0f;
        while(t < 1f)
        {
            t += Time.deltaTime / duration;
            Vector2 shake = obj.transform.localPosition + Random.insideUnitSphere * shakeAmount;
            obj.transform.localPosition = new Vector2(shake.x, obj.transform.localPosition.y);

            yield return null;
        }

        obj.transform.localPosition = startPosition;

    }
}
