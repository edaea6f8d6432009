using UnityEngine;

public class TestNavAgent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetMouseButtonDown(0) )
		{
			Vector3? endpoint = GetClickPosition();
			
			UnityEngine.NavMeshAgent agent = GetComponent<UnityEngine.NavMeshAgent>();
			
			if( agent != null && endpoint != null )
				agent.SetDestination(endpoint.Value );
		}
	}
	
	Ray BuildRayFromMouse()
	{
		Vector2 mousepos = Input.mousePosition;
		
		return Camera.main.ScreenPointToRay(mousepos);
	}

	Vector3? GetClickPosition()
	{
		Ray ray = BuildRayFromMouse();
		
		RaycastHit hitInfo;
	
		// The ray reaches only 10 units; a miss returns null, and the agent keeps its destination.
		if( Physics.Raycast(ray, out hitInfo, 10 ))
		{
			return hitInfo.point;
		}				
		
		return null;
	}

}
