/*
 * Writes the player's position, fish inventory, active missions and dialog characters to one
 * binary file under the persistent data path when a save is requested. On a load request it reads
 * the file back and hands the result out through an event. Both directions use the same fixed file
 * name, and a save replaces any earlier file. Loading goes through a binder that admits only the
 * listed save-data types, lists, dictionaries, key-value pairs and basic values, and stops on
 * anything else before that type is built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveController : MonoBehaviour
{
    private static SaveController saveController;

    private void Start()
    {
        GameEvents.Cur.onTryToSave += () =>
        {
            // The scene objects are looked up again on every save, so the file reflects whichever
            // instances exist at that moment.
            var playerController = FindObjectOfType<PlayerController>();
            var fishInventory = FindObjectOfType<FishInventory>();
            var missionController = FindObjectOfType<MissionController>();
            var dialogCharacters = FindObjectsOfType<DialogCharacter>();
            SavePlayer(playerController, fishInventory, missionController, dialogCharacters);

            // Raised only after SavePlayer returns; if writing throws, no completion event goes
            // out.
            GameEvents.Cur.OnSaveCompleted();
        };

        GameEvents.Cur.onTryToLoad += () => {
            LoadPlayer();
        };

        saveController = this;
    }

    private void SavePlayer(PlayerController playerController, FishInventory inventory, MissionController missionController, DialogCharacter[] dialogCharacters)
    {
        BinaryFormatter formatter = new BinaryFormatter();
        // Must match the path used by LoadPlayer, or saves and loads would use different files.
        string path = Application.persistentDataPath + "/player.save";
        using FileStream stream = new FileStream(path, FileMode.Create);

        PlayerSaveData data = new PlayerSaveData(playerController.PlayerModel.position, inventory, missionController.ActiveMissions, dialogCharacters);

        formatter.Serialize(stream, data);
        stream.Close();
    }

    private void LoadPlayer()
    {
        string path = Application.persistentDataPath + "/player.save";
        // With no save file present, nothing is read and no loaded event is raised.
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            // The binder is consulted for every type named in the stream, so a file naming an
            // unlisted type throws here instead of creating that object.
            formatter.Binder = new SaveDataBinder();
            using FileStream stream = new FileStream(path, FileMode.Open);

            PlayerSaveData data = (PlayerSaveData)formatter.Deserialize(stream);

            GameEvents.Cur.OnPlayerDataLoaded(data);
            stream.Close();
        }
    }
}

/// <summary>
/// Lets the save file name only the save data's own types and the collections and values they
/// hold; a file that names any other type stops the load before that type is built.
/// </summary>
public class SaveDataBinder : SerializationBinder
{
    /// <summary>
    /// Generic collections are listed by their open definition and checked with their arguments in
    /// IsAllowed. The last entry is the open generic type behind
    /// EqualityComparer&lt;int&gt;.Default, so that the comparer a serialized dictionary stores can
    /// be bound.
    /// </summary>
    private static readonly HashSet<Type> allowedTypes = new HashSet<Type>
    {
        typeof(PlayerSaveData), typeof(FishSaveData), typeof(DialogCharacterSaveData), typeof(MissionSaveData),
        typeof(MissionItemSaveData), typeof(Vector3SaveData), typeof(MissionState),
        typeof(int), typeof(float), typeof(bool), typeof(string),
        typeof(Dictionary<,>), typeof(List<>), typeof(KeyValuePair<,>),
        EqualityComparer<int>.Default.GetType().GetGenericTypeDefinition()
    };

    public override Type BindToType(string assemblyName, string typeName)
    {
        // Type.GetType returns null when the name cannot be resolved, and that also ends the load
        // with the exception below.
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsAllowed(type))
        {
            throw new SerializationException("The save file names a type that is not save data: " + typeName);
        }
        return type;
    }

    /// <summary>
    /// Arrays are judged by their element type, and closed generics by their definition plus every
    /// type argument, recursively. For example, Dictionary&lt;string, List&lt;int&gt;&gt; passes:
    /// Dictionary&lt;,&gt; is listed, string is listed, and List&lt;int&gt; passes through
    /// List&lt;&gt; and int. Dictionary&lt;string, object&gt; fails because object is not listed.
    /// </summary>
    private static bool IsAllowed(Type type)
    {
        if (type.IsArray)
        {
            return IsAllowed(type.GetElementType());
        }
        // Open generic definitions skip this branch and are looked up directly in the set.
        if (type.IsGenericType && !type.IsGenericTypeDefinition)
        {
            return allowedTypes.Contains(type.GetGenericTypeDefinition()) && Array.TrueForAll(type.GetGenericArguments(), IsAllowed);
        }
        return allowedTypes.Contains(type);
    }
}
