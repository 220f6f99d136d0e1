/*
 * A placed wall block. When enabled it punches in scale and plays the place sound. It absorbs any
 * bullet, whatever its owner, destroying both the bullet and itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Wall : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve m_PlaceCurve;
    public void OnEnable()
    {
        StartCoroutine(PunchScale());
        // Reads GameController.Instance, so the controller must be enabled before this wall.
        GameController.Instance.PlayPlaceSound();
    }

    public IEnumerator PunchScale()
    {
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime * 5f;
            // Scale is not reset afterwards, so the final size is whatever the curve's end value
            // gives.
            transform.localScale = Vector2.Lerp(Vector2.one, Vector2.one * 1.5f, m_PlaceCurve.Evaluate(timeElapsed));
            yield return 0;
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        IBullet bullet = col.GetComponent<IBullet>();
        if (bullet != null)
        {
            Handheld.Vibrate();
            bullet.Destroy();
            GameController.Instance.PlayDestructionSound();
            Destroy(gameObject);
        }
    }
}
