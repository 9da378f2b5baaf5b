/*
 * A component whose Start and OnClick handler are both empty.
 */
using UnityEngine;

public class newStarCell : MonoBehaviour
{
    void Start()
    {

    }
    
    public void OnClick()
    {

    }
}
