/*
 * Asset that stores an avatar part's submeshes as a ScriptableObject.
 */
using System;
using UnityEngine;

namespace Avatar
{

    [Serializable]
    public class AvatarPartDesc : ScriptableObject
    {
        public SubMesh[] subMeshs;
    }
}
