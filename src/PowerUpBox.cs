/*
 * A spinning box that turns into a power-up zone when shot. It grows in when enabled. The first
 * bullet to touch it is destroyed, spawns the power-up prefab with this box's type, and starts the
 * box's own shrink and removal.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUpBox : MonoBehaviour {

    [SerializeField]
    private PowerUpType type;
    [SerializeField]
    private GameObject powerUpPrefab;
    [SerializeField]
    private AnimationCurve scaleUpCurve;
    [SerializeField]
    private AnimationCurve scaleDownCurve;

    /// <summary>
    /// Cleared on the first hit, so bullets that arrive during the shrink are ignored and spawn no
    /// second zone.
    /// </summary>
    private bool active;
    void OnEnable()
    {
        active = true;
        StartCoroutine(ScaleUp());
    }

    void Update()
    {
        // 10 degrees per second around the z axis.
        transform.Rotate(0f, 0f, Time.deltaTime * 10f);
    }

    IEnumerator ScaleUp()
    {
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime * 5f;
            transform.localScale = Vector2.Lerp(Vector2.zero, Vector2.one, scaleUpCurve.Evaluate(timeElapsed));
            yield return 0;
        }
    }
    IEnumerator ScaleDown()
    {
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime * 5f;
            transform.localScale = Vector2.Lerp(Vector2.one, Vector2.zero, scaleDownCurve.Evaluate(timeElapsed));
            yield return 0;
        }
        Destroy(gameObject);
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        if (active)
        {
            IBullet bullet = col.GetComponent<IBullet>();
            if (bullet != null)
            {
                GameController.Instance.PlayPowerUpSound();
                bullet.Destroy();
                active = false;
                // SetType has to follow the instantiation, because the power-up starts its timing
                // only when SetType runs.
                Instantiate(powerUpPrefab, transform.position, Quaternion.identity).GetComponent<IPowerUpEffect>().SetType(type);
                StartCoroutine(ScaleDown());
                Handheld.Vibrate();
            }
        }
    }
}
