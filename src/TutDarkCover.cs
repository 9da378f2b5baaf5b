/*
 * Invokes a one-shot onClick callback with a click sound, then clears it so later clicks do
 * nothing until it is set again.
 */
using UnityEngine;

public class TutDarkCover : MonoBehaviour
{
    public System.Action onClick = null;

	void Start ()
    {
		
	}

    public void OnClick()
    {
        if (onClick != null)
        {
            EVROVIA.TD.SoundManager.Instance.PlayNormalClick();
            onClick();
            onClick = null;
        }
    }
}
