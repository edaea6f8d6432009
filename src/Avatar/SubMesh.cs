/*
 * Serializable lists of bone names and material names for one submesh.
 */
using System;


namespace Avatar {
     [Serializable]
     public class SubMesh
    {
        public string[] boneNames;

        public string[] materialNames;

        public SubMesh()
        {
        }
    }
}
