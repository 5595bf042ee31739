/*
 * Reports whether a player save file exists in the persistent data folder.
 */
using System.IO;
using UnityEngine;

public class SaveUtils
{
    public static bool CanLoadPlayer()
    {
        return File.Exists(Application.persistentDataPath + "/player.save");
    }
}
