/*
 * Moves a shot along its velocity each frame. It bounces the shot off the left and right screen
 * bounds read from GameController.Instance, and scales its speed while it overlaps Slow or Fast
 * power-up triggers. Shoot sets the owner index and the direction. Player compares that owner with
 * its own index, so a shot cannot hit the player who fired it. A bounce or a Random power-up sets
 * the owner to -1 so the shot can hit either player. Destroy spawns the particle prefab before
 * removing the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour, IBullet
{
    /// <summary>
    /// Direction times magnitude. Shoot sets it, the screen bounds flip its x, and a Random
    /// power-up replaces it.
    /// </summary>
    private Vector2 velocity;
    /// <summary>
    /// True between entering and leaving a Slow power-up trigger; fast works the same way for Fast.
    /// </summary>
    private bool slow;
    private bool fast;
    [Range(0.0f, 10.0f)]
    [SerializeField]
    private float speed;
    [SerializeField]
    private AnimationCurve shootScaleCurve;
    [SerializeField]
    private GameObject particles;

    private Collider2D m_collider;
    /// <summary>
    /// Looked up on first use and cached in m_collider.
    /// </summary>
    private Collider2D Collider
    {
        get
        {
            return m_collider ?? (m_collider = GetComponent<Collider2D>());
        }
        set
        {
            m_collider = value;
        }
    }

    private int m_owner;
    private float slowSpeed;
    private float fastSpeed;

    /// <summary>
    /// Turns the collider on so the shot can trigger hits. The direction is used as given, so its
    /// length scales the shot's speed.
    /// </summary>
    public void Shoot(int player, Vector2 direction)
    {
        m_owner = player;
        Collider.enabled = true;
        velocity = direction;
    }

    public void ResetOwner()
    {
        m_owner = -1;
    }

    public int GetOwner()
    {
        return m_owner;
    }

    public void Destroy()
    {
        Instantiate(particles, transform.position, Quaternion.identity);
        // With an argument this resolves to Unity's Object.Destroy, not to this method, so it does
        // not recurse.
        Destroy(gameObject);
    }

    void OnEnable()
    {
        StartCoroutine(ScaleRoutine());
    }
    void Update()
    {
        // Both multipliers are recomputed every frame from the flags. Inside both zones at once
        // the factor is 0.25 * 1.75 = 0.4375.
        if (slow)
        {
            slowSpeed = .25f;
        }
        else
        {
            slowSpeed = 1;
        }

        if (fast)
        {
            fastSpeed = 1.75f;
        }
        else
        {
            fastSpeed = 1;
        }

        if (transform.position.x > GameController.Instance.ScreenRight.position.x)
        {
            // Turns the x velocity inward whenever the shot is past an edge. A bounce makes the
            // shot unowned, so it can hit either player.
            velocity = new Vector3(-Mathf.Abs(velocity.x), velocity.y, 0f);
            m_owner = -1;
        }
        if (transform.position.x < GameController.Instance.ScreenLeft.position.x)
        {
            velocity = new Vector3(Mathf.Abs(velocity.x), velocity.y, 0f);
            m_owner = -1;
        }

        // Example: speed 4 and a unit velocity move 4 units per second, or 1 unit per second
        // inside a Slow zone.
        transform.position += (Vector3)velocity * Time.deltaTime * speed * slowSpeed * fastSpeed;
    }

    IEnumerator ScaleRoutine()
    {
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            // Stepping five times faster than real time, the animation lasts about 0.2 seconds and
            // shrinks the shot from double size to normal along the curve.
            timeElapsed += Time.deltaTime * 5f;
            transform.localScale = Vector2.Lerp(Vector2.one * 2f, Vector2.one, shootScaleCurve.Evaluate(timeElapsed));
            yield return 0;
        }
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        IPowerUpEffect effect = col.GetComponent<IPowerUpEffect>();
        if (effect != null)
        {
            if (effect.GetPowerUpType() == PowerUpType.Slow)
            {
                slow = true;
            }
            if (effect.GetPowerUpType() == PowerUpType.Fast)
            {
                fast = true;
            }
            if (effect.GetPowerUpType() == PowerUpType.Random)
            {
                // A random vector of length up to 1, so the shot may also slow down. Clearing the
                // owner lets it hit its own shooter.
                velocity = Random.insideUnitCircle;
                m_owner = -1;
            }
        }
    }
    public void OnTriggerExit2D(Collider2D col)
    {
        IPowerUpEffect effect = col.GetComponent<IPowerUpEffect>();

        if (effect != null)
        {
            if (effect.GetPowerUpType() == PowerUpType.Slow)
            {
                slow = false;
            }
            if (effect.GetPowerUpType() == PowerUpType.Fast)
            {
                fast = false;
            }
        }
    }
}
