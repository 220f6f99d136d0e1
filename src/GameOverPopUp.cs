/*
 * Reveals the game-over popup. Show activates the WinningPlayers entry at the given index, then
 * after half a second grows this object from zero to full size along ShowCurve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameOverPopUp : MonoBehaviour {

    [SerializeField]
    private AnimationCurve ShowCurve;
    [SerializeField]
    private AnimationCurve HideCurve;
    [SerializeField]
    private GameObject[] WinningPlayers;

    public void Show(int player)
    {
        WinningPlayers[player].SetActive(true);
        StartCoroutine(ShowRoutine());
    }

    IEnumerator ShowRoutine()
    {
        yield return new WaitForSeconds(.5f);
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            // Stepping five times faster than real time, each scale animation lasts about 0.2
            // seconds. HideRoutine uses the same timing in reverse along HideCurve.
            timeElapsed += Time.deltaTime * 5f;
            transform.localScale = Vector2.Lerp(Vector2.zero, Vector2.one, ShowCurve.Evaluate(timeElapsed));
            yield return 0;
        }
    }

    IEnumerator HideRoutine()
    {
        float timeElapsed = 0f;
        while (timeElapsed <= 1f)
        {
            timeElapsed += Time.deltaTime * 5f;
            transform.localScale = Vector2.Lerp(Vector2.one, Vector2.zero, HideCurve.Evaluate(timeElapsed));
            yield return 0;
        }
    }
}
