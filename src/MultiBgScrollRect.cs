/*
 * Takes the x value passed to ListenerMethod, multiplies it by speed and writes it to the
 * material's "position" shader float, which is reset to zero on destroy.
 */
using UnityEngine;

public class MultiBgScrollRect : MonoBehaviour {

	Material material;
	int posID;
	public float speed = 1.5f;

	// Use this for initialization
	void Start () {
		material = GetComponent<UnityEngine.UI.RawImage>().material;
		posID = Shader.PropertyToID("position");
	}
	
	public void ListenerMethod(Vector2 value)
	{
		material.SetFloat (posID, value.x*speed);
		
	}

	void OnDestroy()
	{
		material.SetFloat (posID, 0f);
	}
}
