/*
 * Runs the life of a power-up zone whose type bullets read through GetPowerUpType. SetType picks
 * the type and starts the matching timed animation. Each sequence grows the zone, waits, shrinks
 * it away and waits two more seconds. It then asks GameController for the next box and destroys
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PowerUp : MonoBehaviour, IPowerUpEffect {
    [SerializeField]
    private AnimationCurve scaleUpCurve;
    [SerializeField]
    private AnimationCurve scaleDownCurve;
    [SerializeField]
    private PowerUpType type;
    /// <summary>
    /// No routine runs until SetType calls this.
    /// </summary>
    private void StartRoutine()
    {
        if (type != PowerUpType.Random)
        {
            StartCoroutine(PowerUpRoutine());
        }
        else
        {
            StartCoroutine(RandomPowerUpRoutine());
        }
    }
    IEnumerator PowerUpRoutine()
    {
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime;
            transform.localScale = Vector2.Lerp(Vector2.zero, Vector2.one, scaleUpCurve.Evaluate(timeElapsed));
            yield return 0;
        }

        timeElapsed = 0f;
        yield return new WaitForSeconds(2f);
        while (timeElapsed <= 1f)
        {
            // At 0.15 per second each shrink takes about 6.7 seconds, so the whole non-random
            // cycle lasts about 1 + 2 + 6.7 + 5 + 6.7 + 2 ≈ 23.3 seconds.
            timeElapsed += Time.deltaTime * .15f;
            transform.localScale = Vector2.Lerp(Vector2.one, Vector2.one * .5f, scaleDownCurve.Evaluate(timeElapsed));
            yield return 0;
        }

        timeElapsed = 0f;
        yield return new WaitForSeconds(5f);
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime * .15f;
            transform.localScale = Vector2.Lerp(Vector2.one * .5f, Vector2.zero, scaleDownCurve.Evaluate(timeElapsed));
            yield return 0;
        }

        yield return new WaitForSeconds(2f);
        GameController.Instance.SpawnNewPowerUp();
        Destroy(gameObject);
    }
    IEnumerator RandomPowerUpRoutine()
    {
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime;
            // Random zones stay smaller, at 0.3 scale, and last about 1 + 8 + 6.7 + 2 ≈ 17.7
            // seconds.
            transform.localScale = Vector2.Lerp(Vector2.zero, Vector2.one * .3f, scaleUpCurve.Evaluate(timeElapsed));
            yield return 0;
        }

        timeElapsed = 0f;
        yield return new WaitForSeconds(8f);
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime * .15f;
            transform.localScale = Vector2.Lerp(Vector2.one * .3f, Vector2.zero, scaleDownCurve.Evaluate(timeElapsed));
            yield return 0;
        }

        yield return new WaitForSeconds(2f);
        GameController.Instance.SpawnNewPowerUp();
        Destroy(gameObject);
    }

    public PowerUpType GetPowerUpType()
    {
        return type;
    }

    public void SetType(PowerUpType powerType)
    {
        type = powerType;
        StartRoutine();
    }
}
