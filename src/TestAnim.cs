using UnityEngine;
public class TestAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () 
	{

		// Looked up every frame; a missing GameChar makes this throw.
		Animation animation = 
			((GameChar)(GetComponent (typeof(GameChar)))).tranModel.GetComponent<Animation>();

		if(Input.GetMouseButtonDown(0))
			animation.CrossFade("walk");

		if( Input.GetMouseButtonDown( 1) )
			animation.CrossFade("idle");
	}
}
