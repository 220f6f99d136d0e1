/*
 * Holds the match state and shared services that other scripts reach through the static Instance,
 * which is set in OnEnable. Until every WallGrid reports Ready it polls them each frame. StartGame
 * then shows the controls and queues a power-up box, and each finished power-up calls
 * SpawnNewPowerUp again so a new box follows. GameOver acts only once: it hides the controls and
 * shows the popup. The three sound methods rotate through this object's AudioSources with a random
 * pitch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

    public static GameController Instance;
    /// <summary>
    /// Left and right x bounds: Player clamps to them and Bullet bounces off them.
    /// </summary>
    public Transform ScreenRight;
    public Transform ScreenLeft;

    [SerializeField]
    private GameObject m_Controls;
    [SerializeField]
    private GameOverPopUp m_GameOverPopUp;
    [SerializeField]
    private WallGrid[] wallGrids;
    [SerializeField]
    private GameObject[] PowerUpBoxPrefabs;

    [SerializeField]
    private AudioClip PowerUpSound;
    [SerializeField]
    private AudioClip DestructionSound;
    [SerializeField]
    private AudioClip PlaceSound;

    private bool GameStarted = false;
    private bool m_GameOver = false;

    private AudioSource[] m_AudioSources;
    private AudioSource[] AudioSources
    {
        get
        {
            return m_AudioSources ?? (m_AudioSources = GetComponents<AudioSource>());
        }
        set
        {
            m_AudioSources = value;
        }
    }

    private int currentAudioSource;

    void OnEnable()
    {
        Instance = this;
    }

    public void Update()
    {
        if (!GameStarted)
        {
            bool ready = true;
            // With no grids the flag stays true and the match starts on the first frame.
            for (int i = 0; i < wallGrids.Length; i++)
            {
                if (!wallGrids[i].Ready)
                {
                    ready = false;
                }
            }

            if (ready)
            {
                StartGame();
            }
        }
        // Space starts the match even if the walls are not placed, and it can call StartGame again
        // after the match has started, until the game is over.
        if (Input.GetKeyDown(KeyCode.Space) && !m_GameOver)
        {
            StartGame();
        }
    }

    private void StartGame()
    {
        GameStarted = true;
        m_Controls.SetActive(true);
        SpawnNewPowerUp();
    }

    public void SpawnNewPowerUp()
    {
        StartCoroutine(SpawnPowerUp());
    }
    /// <summary>
    /// Waits 3 seconds, then places a randomly chosen box prefab at this object's position. The int
    /// overload of Random.Range excludes its upper bound, and the array needs at least one entry.
    /// </summary>
    IEnumerator SpawnPowerUp()
    {
        yield return new WaitForSeconds(3f);
        Instantiate(PowerUpBoxPrefabs[Random.Range(0, PowerUpBoxPrefabs.Length)], transform.position, Quaternion.identity);
    }

    public void GameOver(int player)
    {
        // The flag makes later hits do nothing, so only the first player hit decides what the
        // popup shows.
        if (!m_GameOver)
        {
            m_GameOver = true;
            m_Controls.SetActive(false);
            m_GameOverPopUp.Show(player);
        }
    }

    public void Restart()
    {
        SceneManager.LoadScene("MainGame");

    }

    public void PlayDestructionSound()
    {
        // Round robin: with three sources the calls use indices 1, 2, 0, 1 and so on. Pitch is set
        // per source, so spreading plays over several sources limits how often a new pitch changes
        // clips that are still sounding.
        currentAudioSource = (currentAudioSource + 1) % AudioSources.Length;
        AudioSources[currentAudioSource].pitch = Random.Range(1f, 3f);
        AudioSources[currentAudioSource].PlayOneShot(DestructionSound);
    }
    public void PlayPowerUpSound()
    {
        currentAudioSource = (currentAudioSource + 1) % AudioSources.Length;
        AudioSources[currentAudioSource].pitch = Random.Range(1f, 3f);
        AudioSources[currentAudioSource].PlayOneShot(PowerUpSound);
    }
    public void PlayPlaceSound()
    {
        currentAudioSource = (currentAudioSource + 1) % AudioSources.Length;
        AudioSources[currentAudioSource].pitch = Random.Range(1f, 3f);
        AudioSources[currentAudioSource].PlayOneShot(PlaceSound);
    }
}
