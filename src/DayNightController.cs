using UnityEngine;

/// <summary>
/// Holds a material reference only; neither Start nor Update touches it.
/// </summary>
public class DayNightController : MonoBehaviour {
	public Material target;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {




	}
}
