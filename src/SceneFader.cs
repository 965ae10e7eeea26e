/*
 * Full-screen black fade driven by curve. Start fades in as t falls from 1 to 0, and FadeTo fades
 * out as t rises from 0 to 1, then loads the named scene. Each fade lasts about one second of
 * scaled time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneFader : MonoBehaviour {

	public Image img;

	public AnimationCurve curve;


	// Use this for initialization
	void Start () {
		StartCoroutine (FadeIn ());
	}
	
	public void FadeTo(string scene)
	{
		StartCoroutine (FadeOut(scene));
	}


	IEnumerator FadeIn()
	{
		float t = 1f;

		while (t > 0f){
			t -= Time.deltaTime;
			float a = curve.Evaluate (t);
			img.color = new Color (0f, 0f, 0f, a);
			yield return 0;
		}

	}

	IEnumerator FadeOut(string scene)
	{
		float t = 0f;
		while (t < 1f) {
			t += Time.deltaTime;
			float a = curve.Evaluate (t);
			img.color = new Color (0f, 0f, 0f, a);
			yield return 0;
		}
		SceneManager.LoadScene (scene);
	}

}
