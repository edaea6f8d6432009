/*
 * Static config that holds the enemy forward angle, minus pi over two radians, which is -90
 * degrees.
 */
using System;
using UnityEngine;

namespace Game
{
    public class GameCharCfg : System.Object
    {
        static Vector3 _vCenterPos;
        static float _fEnemyForwardAngel = -Mathf.PI / 2.0f;

        public static float GetEnemyForwardAngel()
        {
            return _fEnemyForwardAngel;
        }
    }
}
