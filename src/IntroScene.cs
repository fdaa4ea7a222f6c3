/*
 * Plays the intro movie over black with controls hidden, then loads the main menu scene.
 */
using UnityEngine;
using System.Collections;

public class IntroScene : MonoBehaviour
{

	// Use this for initialization
    IEnumerator Start()
    {
		yield return Handheld.PlayFullScreenMovie("Intro.mp4", Color.black,
			FullScreenMovieControlMode.Hidden);

        // Waits until the current frame finishes before the scene switch.
        yield return new WaitForEndOfFrame();
        Application.LoadLevel("MainMenu");
    }

}
