using UnityEngine;

using VeldaVel.Manager;

public class UpdateScript : MonoBehaviour
{
	public UpdateScript()
	{
	}
	
	// Use this for initialization
 	void Start()
	{
		// Kept across scene loads so timers keep expiring every frame.
		GameObject.DontDestroyOnLoad(this.gameObject);
		Time.timeScale = 1.0f;
	}
	
	// Update is called once per frame
 	void Update()
	{
		VeldaVel.Manager.TimerManager.Instance.expire();
	}
}
