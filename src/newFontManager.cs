/*
 * Exposes two inspector-set font material arrays through a static instance set on each Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class newFontManager : MonoBehaviour {

    public static newFontManager instance;
    public Material[] MediumFonts;
    public Material[] LightsFonts;

    protected void Awake()
    {
        instance = this;

    }
}
