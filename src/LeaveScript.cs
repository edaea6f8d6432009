using UnityEngine;

public class LeaveScript : MonoBehaviour {

	/// <summary>
	/// Target scene and the player's position and rotation there; the trigger handler does nothing
	/// with them.
	/// </summary>
	public string NextSceneName;
	public Vector3 NextPosition;//下个场景上玩家的位置
	public Vector3 NextRotation;//下个场景上玩家的方向

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter()
	{
	}
}
