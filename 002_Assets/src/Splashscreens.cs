/*
 * Walks the splash objects from the last array entry toward the first. Every SplashDuration
 * seconds it deactivates the current one and activates the previous one, and it destroys its own
 * game object after the first entry.
 */
using UnityEngine;

class Splashscreens : MonoBehaviour {

	public float SplashDuration = 1.0f;
	public GameObject[] Splashs;

	private int m_splashIndex;
	private float m_time;

	private void Awake(){
		// With an empty array the index stays 0, so the first ShowNextSplash drops it to -1 and
		// destroys the object.
		if(Splashs.Length > 0){
			m_splashIndex = Splashs.Length - 1;
		}
	}

	private void Update() {
		m_time += Time.deltaTime;
		if(m_time > SplashDuration) {
			m_time = 0.0f;
			ShowNextSplash();
		}
	}

	internal void ShowNextSplash(){
		if(Splashs.Length > 0){
			Splashs[m_splashIndex].SetActive(false);
		}
		m_splashIndex--;
		if(m_splashIndex >= 0){
			Splashs[m_splashIndex].SetActive(true);
		}else {
			Destroy(gameObject);
		}
	}
}
