using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows on a player's shoot button whether the gun is loaded.
/// </summary>
public class ShootButton : MonoBehaviour {

    [SerializeField]
    private Image image;

    public void Shoot()
    {
        image.fillAmount = 0f;
    }

    public void Reload()
    {
        image.fillAmount = 1f;
    }
}
