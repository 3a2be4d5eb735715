using UnityEngine;

namespace LORNEREX
{ 
public class Utils
{
        public static string GetPathBasedOnOS()
        {
            if (Application.isEditor)
                return Application.dataPath + "/";

            if (Application.isMobilePlatform || Application.isConsolePlatform)
                return Application.persistentDataPath;

                return "file://" + Application.persistentDataPath + "/";
        }
    }


}
