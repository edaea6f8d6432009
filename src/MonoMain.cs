using UnityEngine;
using VeldaVel.MyCamera;
using VeldaVel.Res;
using VeldaVel.Struct;

// The start: the scene puts it on its "Anchor" object; it sets the framework going and brings the
// scene's characters to life.
public class MonoMain : MonoBehaviour
{
	public GameChar player;
	public GameChar[] monsters;

	void Start()
	{
		Singleton<CameraMgr>.It.GetCamera("main").camera = Camera.main;

		gameObject.AddComponent<CommonTaskDriver>();
		gameObject.AddComponent<CoroutineDriver>();

		player.Init();
		player.gameObject.AddComponent<CharacterController>();
		player.gameObject.AddComponent<MyThirdPersonControllerCS>();
		player.ChangeModel(player.transform.Find("model"));
		player.GameChar_InitRole();

		foreach (GameChar monster in monsters)
		{
			monster.Init();
			monster.ChangeModel(monster.transform.Find("model"));
			monster.GameChar_ARPG_InitAI();
		}
	}
}
