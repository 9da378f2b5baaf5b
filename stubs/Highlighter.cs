// Stand-in for the HighlightingSystem asset: the Highlighter keeps whether and in which colour its object is highlighted.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool isOn;
        public Color color;

        public void ConstantOn(Color c, float fadeTime)
        {
            isOn = true;
            color = c;
        }

        public void Off() { isOn = false; }
    }
}
