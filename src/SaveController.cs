using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class SaveController : MonoBehaviour
{
    private static SaveController saveController;

    private void Start()
    {
        GameEvents.Cur.onTryToSave += () =>
        {
            var playerController = FindObjectOfType<PlayerController>();
            var fishInventory = FindObjectOfType<FishInventory>();
            var missionController = FindObjectOfType<MissionController>();
            var dialogCharacters = FindObjectsOfType<DialogCharacter>();
            SavePlayer(playerController, fishInventory, missionController, dialogCharacters);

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
        string path = Application.persistentDataPath + "/player.save";
        FileStream stream = new FileStream(path, FileMode.Create);

        PlayerSaveData data = new PlayerSaveData(playerController.PlayerModel.position, inventory, missionController.ActiveMissions, dialogCharacters);

        formatter.Serialize(stream, data);
        stream.Close();
    }

    private void LoadPlayer()
    {
        string path = Application.persistentDataPath + "/player.save";
        if (File.Exists(path))
        {
            BinaryFormatter formatter = new BinaryFormatter();
            FileStream stream = new FileStream(path, FileMode.Open);

            PlayerSaveData data = (PlayerSaveData)formatter.Deserialize(stream);

            GameEvents.Cur.OnPlayerDataLoaded(data);
            stream.Close();
        }
    }
}
