using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single shared holder of the plain-text save data. Storing, syncing and flushing happen in
/// callbacks registered by the host.
/// </summary>
public class GameSaver {
    private static GameSaver s_save;
    
	private string currentDataString = string.Empty; //current State data

	private bool isDirty;
	private string encodeKey = "ENCODE_KEY_PLACEHOLDER";
    private string encoderTag = "~s@C^g<GsEd]!";
    private bool encryptEnabled = true;
	private string restoreDataString; //save string data that is waiting to be resored
	private string tempData; //new data which overrides previous save until it is flushed

	private string devicePersistData;

    // GENERAL USE SAVE FUNCTIONS
    public enum State { 
        LocalOnly,      // Save local only
        NotifyConflict, // Resolve conflict between local and cloud saves
        Quiet           // Don't notify player of the save, caller will do it
    }

    public delegate void SaveGameCallback (string data, State state);
    public delegate void SyncCallback(State state);
    public delegate void DataRestoreCallback (string data);
    public delegate void DevicePersistSaveCallback (string data);
    public delegate void FlushCallback();

    private event SaveGameCallback saveGame;
    private event SyncCallback syncGame ;
    private event DataRestoreCallback restoreData;
    private event DevicePersistSaveCallback devicePersist;
    private event FlushCallback flush;

    public static GameSaver Instance
    {
        get
        {
            if( s_save == null)
            {
                s_save = new GameSaver();
            }
            return s_save;
        }
    }

   public bool EncryptionEnabled
    {
        get { return encryptEnabled;}
        set {   encryptEnabled = value; }
    }

    // make sure this is set before calling NotifyRestore so encryption
    // has the right key to decode the stored data. 
    public string EncodeKey
    {
        get { return encodeKey; }
        set { encodeKey = value; }
    }

    public string EncodeData(string data)
    {

        if (encryptEnabled == false)
            return data;
            
        // make sure data isn't already encoded, data in plain text when it shouldn't be. WARNING: This code also pops up in decode data below.
        if(data.Length > encoderTag.Length)
        {
            string encoderCheck = data.Substring(0, encoderTag.Length);
            
            if( encoderCheck == encoderTag)
            {
                return data;
            }
        }
        
        int keyLength = encodeKey.Length;
        char[] encodedArray = new char[data.Length];
        
        for (int i = 0; i < data.Length; i++)
        {
            // Each character is shifted up by the key character at the same position, cycling
            // through the key, and the char cast wraps past 65535. With a 3-character key, index 4
            // uses key[1].
            encodedArray[i] = (char)(data[i] + encodeKey[i % keyLength]);
        }
        
        string encodedString = new string(encodedArray);
        return encoderTag + encodedString;
    }
    
    public string DecodeData(string data)
    {
        // Null or too-short input gives an empty string, never null.
        if( data == null || data.Length < encoderTag.Length)
            return string.Empty;
            
        // make sure data isn't already encoded, data in plain text when it shouldn't be. WARNING: This code also pops up in encode data above.
        string encoderCheck = data.Substring(0, encoderTag.Length);
            
        // Untagged data is treated as plain text and returned as is. Decoding ignores
        // EncryptionEnabled, so tagged saves still load with encryption turned off.
        if( encoderCheck != encoderTag)
        {
            return data;
        }

        int keyLength = encodeKey.Length;
        int tagLength = encoderTag.Length;
        
        char[] decodedArray = new char[data.Length - tagLength];
        
        int encodedStartIndex = encoderTag.Length;
        for (int i = encodedStartIndex; i < data.Length; i++)
        {
            int decodedIndex = i - tagLength;
            
            // decodedIndex restarts at 0 after the tag, so each character meets the same key
            // position it was encoded with and the subtraction undoes the shift.
            decodedArray[decodedIndex] = (char)(data[i] - encodeKey[decodedIndex % keyLength]) ;
        }
        
        string decodedString = new string(decodedArray);
        return decodedString;
    }

    public void SaveTemporaryData(string data)
    {
        tempData = data;
    }

    public void RevertTempData()
    {
        tempData = null;
    }

    /// <summary>
    /// Does nothing when no temp data is pending.
    /// </summary>
    public void AcceptTempData(State state)
    {
        if (tempData != null)
            SaveData(tempData, state);
    }
    
	public void SaveData(string data , State state = State.LocalOnly)
    {
        if( saveGame != null)
        {
            
            // Listeners receive the encoded string, while currentDataString keeps the plain text.
            // IsDirty is cleared only when a save listener exists.
            saveGame(EncodeData(data), state);
            IsDirty = false;
        }
        // Pending temp data is dropped even when no listener saved anything.
        tempData = null; //reset the current temp data if there is any
      	currentDataString = data;
    }


    public void Sync(State state)
    {
        if(syncGame!=null)
            syncGame(state);
    }

	public bool IsDirty
	{
		get { return isDirty;}
		set  { isDirty = value; }
	}

    public bool IsDataAvailable
    {
        get { return currentDataString != null && currentDataString.Length > 0; }
    }

    public string CurrentData
    {
    	get { 
    		// Temp data shadows the saved data until it is saved, reverted or replaced by an
    		// accepted restore.
    		if(tempData != null)
    			return tempData;
			return currentDataString;
    	}

    }

    public bool IsRestoreDataAvailable
    {
        get { return restoreDataString != null; }
    }
    public string RestoreData
    {
        get { return restoreDataString; }
    }

    //DEVICE Persist
    public string DevicePersistData
    {
        get{return devicePersistData;}
        set 
        {
            // The value is kept even when no listener is registered.
            devicePersistData = value;
            if( devicePersist != null)
            {
                devicePersist(devicePersistData);
            }
        }
    }
    public  bool CanDevicePersistData
    {
        get { return devicePersist != null;}
    }
    // end device persist

    public bool IsCloudServiceAvailable
    {
        get {   return syncGame != null;    }
    }
    
    public void AcceptRestoreData()
    {
        Utils.Assert(restoreDataString!=null, "User called AcceptRestoreData() when there was no data available.");
        if (restoreDataString == null)
            return;

        currentDataString = restoreDataString;
        restoreDataString = null;
        // Accepting a restore also discards pending temp data.
        tempData = null;
    }
    
    public void Flush()
    {
        if (flush != null)
            flush();
    }
    
    //----------------------------------------------------
    // Game Maker Interface Functions
    
    public void NotifyRestore(string data)
    {
        // Restored data is only staged here. CurrentData changes only once AcceptRestoreData is
        // called.
        string decodedString = DecodeData(data);
        restoreDataString = decodedString;

        if( restoreDataString != null )
        {
            if( restoreData != null)
            {
                restoreData(decodedString);
            }
        }
    }
    
    // game maker use only!!
    public void RegisterSaveCallback(SaveGameCallback callback)
    {
        saveGame += callback;
    }
    
    public void RegisterSyncCallback(SyncCallback callback)
    {
        syncGame += callback;
    }
    
    public void RegisterRestoreDataCallback(DataRestoreCallback callback)
    {
        restoreData += callback;
    }

    public void RegisterDevicePersistDataCallback(DevicePersistSaveCallback callback)
    {
        devicePersist += callback;
    }
    
    public void RegisterFlushCallback(FlushCallback callback)
    {
        flush += callback;
    }
}
