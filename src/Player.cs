/*
 * Moves one player sideways with eased velocity, clamped between the GameController screen bounds,
 * and handles shooting, reloading and being hit. TouchController drives it. MoveLeft, MoveRight
 * and Halt set the target velocity; Shoot runs on press, Reload every frame the button is held,
 * and Release on let-go. A shot is a tap. The next press does not fire but must be held for
 * reloadSpeed seconds to load again, and letting go early restarts the count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour {
    private Vector2 velocity;
    private Vector2 targetVelocity;
    private Vector2 delta;

    /// <summary>
    /// Index of this player. It is stamped on this player's bullets and compared with their owner
    /// on a hit.
    /// </summary>
    [SerializeField]
    private int player;
    /// <summary>
    /// loaded and shot form a cycle: ready is (true, false), fired and held is (true, true),
    /// emptied by Release is (false, true), and the cycle returns to ready when Reload completes.
    /// </summary>
    private bool shot;
    private bool loaded = true;
    private float reloadTimer;
    [Range(0.0f, 5.0f)]
    [SerializeField]
    private float speed;
    [Range(0.0f, 10.0f)]
    [SerializeField]
    private float reloadSpeed;
    [Range(0.0f, 5.0f)]
    [SerializeField]
    private float acceleration;
    [SerializeField]
    private AnimationCurve punchCurve;
    [SerializeField]
    private AnimationCurve scaleDownCurve;
    [SerializeField]
    private GameObject bulletPrefab;
    [SerializeField]
    private AudioClip shootSound;
    [SerializeField]
    private AudioClip reloadSound;


    [Header("UI")]
    [SerializeField]
    private ShootButton shootButton;

    private AudioSource m_AudioSource;
    private AudioSource AudioSource
    {
        get
        {
            return m_AudioSource ?? (m_AudioSource = GetComponent<AudioSource>());
        }
        set
        {
            m_AudioSource = value;
        }
    }
    public void Update()
    {
        // Eases toward the target by a fixed fraction per frame, not per second. With acceleration
        // 0.5 and target 2 the velocity goes 1, 1.5, 1.75. The velocity is also added to the
        // position once per frame.
        delta = targetVelocity - velocity;
        velocity += delta * acceleration;
        transform.position += (Vector3)velocity;
        CheckScreenEdges();
    }

    public void CheckScreenEdges()
    {
        if (transform.position.x >= GameController.Instance.ScreenRight.position.x)
        {
            transform.position = new Vector2(GameController.Instance.ScreenRight.position.x, transform.position.y);
        }
        if (transform.position.x <= GameController.Instance.ScreenLeft.position.x)
        {
            transform.position = new Vector2(GameController.Instance.ScreenLeft.position.x, transform.position.y);
        }
    }
    public void MoveLeft()
    {
        targetVelocity = Vector2.left * speed;
    }
    public void MoveRight()
    {
        targetVelocity = Vector2.right * speed;
    }
    public void Halt()
    {
        targetVelocity = Vector2.zero;
    }

    /// <summary>
    /// Clears any partial reload. After the firing press, this is where loaded turns false.
    /// </summary>
    public void Release()
    {
        reloadTimer = 0f;
        if (loaded && shot)
        {
            loaded = false;
        }
    }
    public void Shoot(bool right, bool left)
    {
        if (loaded && !shot)
        {
            shot = true;
            StartCoroutine(PunchScale());

            // The shot's direction is up plus the current sideways velocity, so a moving player
            // fires at an angle. The player then stops dead.
            Instantiate(bulletPrefab, transform.position, Quaternion.identity).GetComponent<IBullet>().Shoot(player, transform.up + (Vector3)velocity);
            velocity = Vector2.zero;
            shootButton.Shoot();
            AudioSource.pitch = Random.Range(1f, 3f);
            AudioSource.PlayOneShot(shootSound);
        }
    }

    public void Reload()
    {
        if (!loaded && shot)
        {
            // Example: reloadSpeed 2 needs 2 seconds of continuous holding. At 0 the float
            // division gives infinity, so the reload completes on the first held frame.
            reloadTimer += Time.deltaTime * (1f / reloadSpeed);
            if (reloadTimer >= 1f)
            {
                loaded = true;
                shot = false;
                reloadTimer = 0f;
                shootButton.Reload();
                AudioSource.pitch = Random.Range(1f, 3f);
                AudioSource.PlayOneShot(reloadSound);
            }
        }
    }

    IEnumerator PunchScale()
    {
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime * 5f;
            transform.localScale = Vector2.Lerp(Vector2.one, Vector2.one * 1.5f, punchCurve.Evaluate(timeElapsed));
            yield return 0;
        }
        // Snaps back to normal size whatever value the curve ends on.
        transform.localScale = Vector2.one;
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        IBullet bullet = col.GetComponent<IBullet>();
        // This player's own bullets never match. Unowned (-1) bullets and the other player's
        // bullets do, and the index passed to GameOver is this player's.
        if (bullet != null && bullet.GetOwner() != player)
        {
            Handheld.Vibrate();
            bullet.Destroy();
            GameController.Instance.PlayDestructionSound();
            GameController.Instance.GameOver(player);
            StartCoroutine(ScaleDown());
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
    }
}
