/*
 * Flips the alpha of the Graphic on the same GameObject between minAlpha and maxAlpha each time
 * more than delayTime seconds of level time pass, keeping its RGB, so the element blinks. If no
 * Graphic is found in Start, Update does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageAlphaBlink : MonoBehaviour
{
    private float _lastBlinkTime;
    private float _now;
    private int turn;
    private Graphic image;
    private Color _tempColor;

    private float delayTime = 0.5f;
    private float minAlpha = 0.3f;
    private float maxAlpha = 1f;

    private void Start()
    {
        _lastBlinkTime = Time.timeSinceLevelLoad;
        image = gameObject.GetComponent<Graphic>();
    }

    private void Update()
    {
        if (image == null)
        {
            return;
        }
        _now = Time.timeSinceLevelLoad;

        if (_now - _lastBlinkTime > delayTime)
        {
            _tempColor = image.color;
            // turn 0 dims to minAlpha and turn 1 restores maxAlpha. With delayTime 0.5 one full
            // dim-and-restore cycle takes just over a second.
            _tempColor.a = turn == 0 ? minAlpha : maxAlpha;
            image.color = _tempColor;
            _lastBlinkTime = _now;
            turn = turn == 0 ? 1 : 0;
        }
    }
}
