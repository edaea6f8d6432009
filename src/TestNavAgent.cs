using UnityEngine;

public class TestNavAgent : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if( Input.GetMouseButtonDown(0) )
		{
			Vector3 endpoint = GetClickPosition();
			
			UnityEngine.NavMeshAgent agent = GetComponent<UnityEngine.NavMeshAgent>() as NavMeshAgent;
			
			if( agent != null )
				agent.SetDestination(endpoint );
		}
	}
	
	Ray BuildRayFromMouse()
	{
		Vector2 mousepos = Input.mousePosition;
		
		return Camera.main.ScreenPointToRay(mousepos);
	}

	Vector3 GetClickPosition()
	{
		Ray ray = BuildRayFromMouse();
		
		RaycastHit hitInfo;
	
		// The ray reaches only 10 units; a miss returns the zero vector, which is still passed to
		// SetDestination.
		if( Physics.Raycast(ray, out hitInfo, 10 ))
		{
			Vector3 pos = hitInfo.point;
			return pos;
		}				
		
		Vector3 pos2 = default(Vector3);
		return pos2;
	}

}
