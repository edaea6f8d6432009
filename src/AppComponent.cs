/*
 * Drives the StateManager singleton from FixedUpdate, so state logic advances at the fixed physics
 * rate, and logs each level load before passing it to the current state.
 */
using UnityEngine;
using VeldaVel.Manager;

public class AppComponent : MonoBehaviour
{
    private GameObject anchor;

    void Start()
    {
        anchor = GameObject.Find("Anchor");
        Time.timeScale = 1;
    }

    void FixedUpdate()
    {
        StateManager.Instance.update();
    }

    void Update()
    {
    }

    void OnGUI()
    {
    }

    public void OnApplicationQuit()
    {
    }

    public void OnLevelWasLoaded(int iLevel)
    {
		Debug.Log("OnLevelWasLoaded:" + iLevel);
		Debug.Log(StateManager.Instance.currentState);

        StateManager.Instance.currentState.OnLevelWasLoaded(iLevel);
    }
}
