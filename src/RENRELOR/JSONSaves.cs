/*
 * Stores all save parameters as one JSON text file, Parameters.dat, in a Saves folder under
 * Application.persistentDataPath.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace RENRELOR
{
    public class JSONSaves : Saves
    {
        protected string path = Application.persistentDataPath + Path.DirectorySeparatorChar + "Saves" + Path.DirectorySeparatorChar;
        protected string fileName = "Parameters.dat";

        protected string FullPath
        {
            get { return path + fileName; }
        }

        public override void Save()
        {
            var data = JsonUtility.ToJson(parameters);

            // The Saves folder may not exist on the first save, and WriteAllText needs the
            // directory to be present.
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            File.WriteAllText(FullPath, data);
        }

        public override void Load()
        {
            // With no file yet, the current list is kept; otherwise the list read from JSON
            // replaces it entirely.
            if (!File.Exists(FullPath))
            {
                return;
            }
            var data = File.ReadAllText(FullPath);
            parameters = JsonUtility.FromJson< List<SaveParameter> >(data);
        }
    }
}
