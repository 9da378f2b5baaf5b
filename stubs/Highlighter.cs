// Stand-in for the HighlightingSystem asset: the Highlighter keeps whether its object is highlighted.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool isOn;

        public void ConstantOn(Color c, float fadeTime)
        {
            isOn = true;
        }

        public void Off() { isOn = false; }
    }
}
