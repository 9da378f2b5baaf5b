/*
 * Holds four Transform references for the left, right, top and bottom edges, assigned in the
 * editor.
 */
using UnityEngine;

public class ViewEdges : MonoBehaviour
{

    public Transform Left;
    public Transform Right;
    public Transform Top;
    public Transform Bottom;
}
