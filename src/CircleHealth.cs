/*
 * Each frame draws _healthValue as a radial fill and turns the button to the edge of the fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class CircleHealth : MonoBehaviour {

    public Image _bar;
    public RectTransform button;

    public float _healthValue;


    void Update() {
        HealthChange(_healthValue);

    }

    void HealthChange(float healthValue) {

        // Get bar fill amount
        float barValue = (((healthValue / 100) * 180) / 360);
        _bar.fillAmount = barValue;

        // Values 0 to 100 map to half a circle: 50 gives fill 0.25 and a 90-degree clockwise turn.
        float indicatorValue = barValue * 360;
        button.localEulerAngles = new Vector3(0, 0, -indicatorValue);

    }
}
