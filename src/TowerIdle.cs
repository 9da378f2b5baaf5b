using UnityEngine;

/// <summary>
/// Fires the Idle trigger once on Start; needs an Animator on the same object.
/// </summary>
public class TowerIdle : MonoBehaviour {

	Animator ani;

	// Use this for initialization
	void Start () {
		ani = GetComponent<Animator>();
		ani.SetTrigger("Idle");
	}
	

}
