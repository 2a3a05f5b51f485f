using System;
using System.IO;
using UnityEngine;

public class FileDataHandler
{
    private string dataDirPath = "";
    private string dataFileName = "";

    public FileDataHandler(string dataDir, string fileName)
    {
        this.dataDirPath = dataDir;
        this.dataFileName = fileName;
    }

    public GameData Load()
    {
        string fullPath = Path.Combine(dataDirPath, dataFileName);
        GameData loadeadData = null;
        // No file returns null, which LoadGame treats as a new game.
        if (File.Exists(fullPath))
        {
            try
            {
                // load serialized data
                string dataToLoad = "";
                using (FileStream stream = new FileStream(fullPath, FileMode.Open))
                {
                    using (StreamReader reader = new StreamReader(stream))
                    {
                        dataToLoad = reader.ReadToEnd();
                    }
                }

                // deserialize  the data from json into unity c# object
                loadeadData = JsonUtility.FromJson<GameData>(dataToLoad);
            }
            catch (Exception e)
            {
                Debug.LogError("Error occured when trying to load data from file: " + dataFileName + ", " + e);
            }
        }
        return loadeadData;
    }

    public void Save(GameData gameData)
    {
        // Use Path.Combine to account for diff OS having diff path separators
        string fullPath = Path.Combine(dataDirPath, dataFileName);
        try
        {
            // create directory the file will be written to if it doesnt exist
            Directory.CreateDirectory(Path.GetDirectoryName(fullPath));

            // Serialize the c# game data object into json
            string dataToStore = JsonUtility.ToJson(gameData, true);

            // write serialized data to the file
            using (FileStream stream = new FileStream(fullPath, FileMode.Create))
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(dataToStore);
                }
            }
        }
        catch (Exception e)
        {

            Debug.LogError("Error occured when trying to save data to file: " + dataFileName + ", " + e);
        }
    }
}
