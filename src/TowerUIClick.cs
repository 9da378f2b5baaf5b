/*
 * A tower model in a slot that plays construct and deconstruct animations and toggles a highlight;
 * its Animator is enabled only while an animation plays.
 */
using UnityEngine;
using HighlightingSystem;

public class TowerUIClick : MonoBehaviour {
	
	public int PrefabID;

	public Animator ani;
	public Color thisColor;
	protected Highlighter h;

	protected void Awake()
	{
		ani = GetComponent<Animator>();
		h = GetComponent<Highlighter> ();
		if (h == null) {
			// Adds a Highlighter when the object lacks one, so h is set after Awake.
			h = gameObject.AddComponent<Highlighter> ();
		}
	}

	public void Construct()
	{
		HideHightLight ();
		ani.enabled = true;
		ani.SetTrigger("Construct");

		// One second later, Invoke calls DeactiveAnimation by name.
		Invoke ("DeactiveAnimation", 1);
	}

	public void DeConstruct()
	{
		HideHightLight ();
		ani.enabled = true;
		ani.SetTrigger("Deconstruct");
	}

	void DeactiveAnimation()
	{
		ShowHighlight ();
		ani.enabled = false;
	}

	public void ShowHighlight ()
	{
		h.ConstantOn (thisColor, .25f);
	}

	public void HideHightLight ()
	{
		h.Off ();
	}
}
