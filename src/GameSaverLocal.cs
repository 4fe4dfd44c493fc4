using System.IO;
using UnityEngine;

/// <summary>
/// Local storage for save data, kept in PlayerPrefs or in a file named by the config.
/// </summary>
public class GameSaverLocal : MonoBehaviour {
    private const string SaveConfigKey = "SaveLocation";
    
    //the key that our data is saved under in regular PlayerPref.
    public string saveKey = "spinylumpsucker"; 
    // Use this for initialization
    void Start () {
        Utils.Log("Starting up GameSaverLocal");

        DontDestroyOnLoad(gameObject);

        // grab it from the player prefs immediately in case anything wants to grab it right away.
        string saveData = PlayerPrefs.GetString(saveKey, string.Empty);
        
        //if we have local storage override, try to load the data from there.
        if (Config.GetString(SaveConfigKey,string.Empty) != null && Config.GetString(SaveConfigKey,string.Empty).HasValue)
        {
            try
            {
                var reader = new StreamReader(Config.GetString(SaveConfigKey,string.Empty).Value);
                saveData = reader.ReadToEnd();
                reader.Close();
            }
            catch
            {
            }
        }   
  
        GameSaver.Instance.RegisterSaveCallback(SaveGameCallback);
        GameSaver.Instance.NotifyRestore(saveData);
        GameSaver.Instance.AcceptRestoreData();
    }

    void SaveGameCallback (string data, GameSaver.State state)
    {
        //if we are overriding local storage, write there; otherwise use playerprefs like we usually would.
        if (Config.GetString(SaveConfigKey,string.Empty).HasValue)
        {
            try
            {
                var writer = new StreamWriter(Config.GetString(SaveConfigKey,string.Empty).Value);
                writer.Write(data);
                writer.Close();
            }
            catch
            {
                PlayerPrefs.SetString(saveKey,data);
            }
            
        }
        else
        {
            PlayerPrefs.SetString(saveKey,data);
        }
        
    }
}
