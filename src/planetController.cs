/*
 * Forwards a click to map selection with this planet's configured index.
 */
using UnityEngine;

public class planetController : MonoBehaviour
{
    public int index;
    public void Click()
    {
        MapSelectController.instance.PlanetClickButton(index);
    }
}
