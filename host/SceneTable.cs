// The scenes the host builds: each is a short list of objects and the game's components on them.
using System;
using UnityEngine;

namespace Host
{
    public static class SceneTable
    {
        // The first scene: the UI root and the persistent services.
        public static void BuildFirst()
        {
        }

        // Builds a scene the game loads by name.
        public static void Build(string name)
        {
        }
    }
}
