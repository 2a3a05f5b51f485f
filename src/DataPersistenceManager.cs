/*
 * Coordinates saving and loading: at Start it creates a FileDataHandler for a file in the
 * persistent data folder, gathers every active scene component implementing IDataPersistence, and
 * loads. Loading hands one shared GameData to each of those objects; saving first lets each write
 * into it by reference, then writes it to disk. A fresh GameData is made when no file loads, and a
 * new game carries over the previous settings. The game saves on application quit.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DataPersistenceManager : MonoBehaviour
{
    
    [Header("File Storage Config")]
    [SerializeField]
    private string fileName;
    private GameData gameData;
    private List<IDataPersistence> dataPersistenceObjects = new List<IDataPersistence>();
    private FileDataHandler dataHandler;

    public static DataPersistenceManager instance { get; private set; }

    private void Awake()
    {
        // Later instances replace the static reference after logging, so the last one to wake is
        // the one others reach.
        if (instance != null)
        {
            Debug.LogError("There is more than one DataPersistenceManager. Alarm!");
        }
        instance = this;
    }

    private void Start()
    {
        this.dataHandler = new FileDataHandler(Application.persistentDataPath, fileName);
        this.dataPersistenceObjects = FindAllDataPersistenceObjects();

        LoadGame();
    }

    private void Update()
    {
    }

    private void OnApplicationQuit()
    {
        SaveGame();
    }

    public void NewGame()
    {
        if(gameData != null && gameData.settingsOverview != null)
        {
            // Pass on current settings when creating new savegame
            gameData = new GameData(gameData.settingsOverview);
            Debug.Log("has settings already");
        }
        else
        {
            gameData = new GameData();
        }
        Debug.Log("timer: " + gameData.settingsOverview.dialogTimerTurnedOn);
    }

    public void DeleteSavegame()
    {

        // Saving first captures the current settings into gameData, which NewGame then carries
        // into the blank data; the second save writes that blank data to disk.
        SaveGame();

        LoadNewGame();

        SaveGame();

        // not very efficient, should be changed to be more modularized
        FindObjectOfType<InfoScreenManager>(true).DeleteSavegame();
        FindObjectOfType<ReplayScenarioSelection>(true).DeleteReplayButtons();
    }

    public void LoadNewGame()
    {
        NewGame();
        foreach(IDataPersistence dataPersistenceObj in dataPersistenceObjects)
        {
            dataPersistenceObj.LoadGame(gameData);
        }
    }

    public void LoadGame()
    {
        Application.runInBackground = false;
        // load saved data from a file
        this.gameData = dataHandler.Load();

        // start a new game if the data is null
        if(this.gameData == null)
        {
            Debug.Log("No Game Data was found.");
            NewGame();
            foreach (IDataPersistence dataPersistenceObj in dataPersistenceObjects)
            {
                dataPersistenceObj.LoadGame(gameData);
            }
        }
        else
        {
            foreach (IDataPersistence dataPersistenceObj in dataPersistenceObjects)
            {
                dataPersistenceObj.LoadGame(gameData);
            }
        }

    }

    /// <summary>
    /// Syncs with all DataPersistence objects. 
    /// This makes it possible to save, 
    /// the state of the game after finishing a scenario for example.
    /// </summary>
    public void SaveGame()
    {
        foreach (IDataPersistence dataPersistenceObj in dataPersistenceObjects)
        {
            dataPersistenceObj.SaveGame(ref gameData);
        }
        dataHandler.Save(gameData);
    }

    private List<IDataPersistence> FindAllDataPersistenceObjects()
    {
        // FindObjectsOfType skips inactive objects, and this runs once at Start, so components
        // inactive then or created later never take part in saves or loads.
        return new List<IDataPersistence>(FindObjectsOfType<MonoBehaviour>().OfType<IDataPersistence>());
    }
    
}
