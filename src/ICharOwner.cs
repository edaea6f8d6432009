using System;

using UnityEngine;


public interface ICharOwner
{
	void OnInitOver();

	// the world position of the char battle center
	Vector3 GetCharBattlePos();

	/// <summary>
	/// skillID is untyped; callers and implementations must agree on its boxed type.
	/// </summary>
	void PostSkill(System.Object  skillID);
	
	void OnDead();

	void Update();

	void LateUpdate();
}
