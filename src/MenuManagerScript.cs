/*
 * Runs the two-player ready screen. UI buttons call ButtonDown and ButtonUp to mark a player's
 * button as held in playerReady. Each frame a held button fills that player's CircleHealth, and a
 * released one drains it at half rate. When a fill passes 100 that player is marked ready for
 * good, with a text change, a one-time sound and a raised alpha. Once both players are ready the
 * title texts fade, the device vibrates once, timeLeft counts down and the main scene loads. The
 * title keeps pulsing throughout.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuManagerScript : MonoBehaviour

{
    /// <summary>
    /// Whether each player's button is held right now, at index 0 or 1. Unlike player1Ready and
    /// player2Ready, it returns to false on release.
    /// </summary>
    public bool[] playerReady = new bool[2];

    public Button player1;
    public Button player2;
    public Text player1ReadyText;                                   
    public Text player2ReadyText;
    public Text player1Define;                                   
    public Text player2Define;


    public Text[] astroBlast;
    public bool player1Ready = false;
    public bool player2Ready = false;

    public AudioClip ready;
    public AudioSource audioSource;

    /// <summary>
    /// Flags that let the ready sound play only once per player.
    /// </summary>
    public int i;
    public int x;

    public float timeLeft;
    public float holdCountPlayer1;
    public float holdCountPlayer2;

    public CircleHealth chPlayer1;
    public CircleHealth chPlayer2;
    public GameObject player1Radial;
    public GameObject player2Radial;

    public int speedupRadial;
    public float astroFadeSpeed;

    public GameObject astroBlaseManager;
    public AnimationCurve pulseCurve;
    public float pulseSpeed;

    private Vector2 startScale;
    private bool started;

    private void Awake()
    {
        chPlayer1 = player1Radial.GetComponent<CircleHealth>();
        chPlayer2 = player2Radial.GetComponent<CircleHealth>();
        startScale = astroBlaseManager.transform.localScale;
    }
    void Update()
    {
        if (player1Ready == true && player2Ready == true)
        {
            for (int i = 0; i < astroBlast.Length; i++)
            {
                astroBlast[i].color = new Color(astroBlast[i].color.r, astroBlast[i].color.g, astroBlast[i].color.b, astroBlast[i].color.a - Time.deltaTime * astroFadeSpeed);
            }
            if (!started)
            {
                started = true;
                Handheld.Vibrate();
            }
            timeLeft = timeLeft - Time.deltaTime;
            if (timeLeft < 0)
            {
                SceneManager.LoadScene("MainGame");
                Debug.Log("Load");
            }
        }

        if (!playerReady[0])
        {
            // Drains only between 0 and 100, so an empty ring stays put and one that passed 100
            // never drains. Example: speedupRadial 50 fills 50 per second while held and drains 25
            // per second when released, so a full fill takes 2 seconds of holding.
            if (chPlayer1._healthValue < 100 && chPlayer1._healthValue > 0f)
            {
                chPlayer1._healthValue -= Time.deltaTime * speedupRadial / 2;
            }
        }

        if (!playerReady[1])
        {
            if (chPlayer2._healthValue < 100 && chPlayer2._healthValue > 0f)
            {
                chPlayer2._healthValue -= Time.deltaTime * speedupRadial / 2;
            }
        }

        if (playerReady[0] == true)
        {


            if (chPlayer1._healthValue < 100)
            {
                chPlayer1._healthValue += Time.deltaTime * speedupRadial;
            }


            // Reached only after a held frame pushes the value past 100. From then on this block
            // repeats every frame, and i guards the sound so it plays once.
            if (chPlayer1._healthValue > 100)
            {
                player1ReadyText.text = "Ready";
                SoundActivation();
                player1ReadyText.color = new Color(player1ReadyText.color.r, player1ReadyText.color.g, player1ReadyText.color.b, 255f);
                player1Define.color = new Color(player1Define.color.r, player1Define.color.g, player1Define.color.b, 255f);
                player1Ready = true;
            }
        }

        if (playerReady[1] == true)
        {


            if (chPlayer2._healthValue < 100)
            {
                chPlayer2._healthValue += Time.deltaTime * speedupRadial;
            }


            if (chPlayer2._healthValue > 100)
            {
                player2ReadyText.text = "Ready";
                SoundActivationPlayer2();
                player2ReadyText.color = new Color(player2ReadyText.color.r, player2ReadyText.color.g, player2ReadyText.color.b, 255f);
                player2Define.color = new Color(player2Define.color.r, player2Define.color.g, player2Define.color.b, 255f);
                player2Ready = true;
            }
        }
        PulseTitle();
    }

    public void PulseTitle()
    {
        // PingPong maps time to 0, 1, 0. With pulseSpeed 1 the title shrinks toward 80 % of its
        // start size and grows back every 2 seconds, shaped by the curve.
        astroBlaseManager.transform.localScale = Vector2.Lerp(startScale, startScale * 0.8f, pulseCurve.Evaluate(Mathf.PingPong(Time.time * pulseSpeed, 1f)));
    }

    public void ButtonDown(int player) {
        playerReady[player] = true;
    }

    public void ButtonUp(int player)
    {
        playerReady[player] = false;
    }


    private void SoundActivation()
    {
        if (i == 0)
        {
            i = 0;
        }

        if (i == 0)
        {
            audioSource.PlayOneShot(ready, 0.3f);
            i = 1;
        }
    }

    private void SoundActivationPlayer2()
    {
        if (x == 0)
        {
            x = 0;
        }

        if (x == 0)
        {
            audioSource.PlayOneShot(ready, 0.3f);
            x = 1;
        }
    }
}
