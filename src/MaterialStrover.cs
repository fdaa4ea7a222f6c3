/*
 * Each second picks a random entry of materials as the target, and each frame blends
 * diffMaterial's properties toward it.
 */
using UnityEngine;
using System.Collections;

public class MaterialStrover : MonoBehaviour {

	public Color targetColor;
	public Material[] materials;
	Material targetMaterial;
	public Material diffMaterial;

	public Material emmisiveMaterial;

	public Color[] colors = new Color[]{Color.red,Color.green, Color.blue,Color.cyan,Color.white,Color.yellow};
	Color newColor;
	// Use this for initialization
	IEnumerator Start () {
		while (true) {
			targetMaterial = materials [Random.Range (0, materials.Length)];


			yield return new WaitForSeconds (1);


		}
	
	}
	
	// Update is called once per frame
	void Update () {
	


		// deltaTime*10 closes about a sixth of the gap per frame at 60 fps.
		diffMaterial.Lerp (diffMaterial, targetMaterial, Time.deltaTime * 10);






	}
}
