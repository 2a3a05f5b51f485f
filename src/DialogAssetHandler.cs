/*
 * Loads dialog scripts from XML text assets and loads NPC data from Resources. NPCs are indexed by
 * id and portraits by portrait id for lookup. NPC loading runs in Awake and again each time the
 * NPC list is requested.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class DialogAssetHandler : MonoBehaviour
{
    System.Xml.Serialization.XmlSerializer loadSerializer;
    System.Xml.Serialization.XmlSerializer saveSerializer;
    TextWriter writer;

    Dictionary<string, DialogData> dialogLogDictionary = new Dictionary<string, DialogData>();
    public Dictionary<string, DialogData> dialogDictionary = new Dictionary<string, DialogData>();
    public List<DialogData> dialogLostList = new List<DialogData>();
    public Dictionary<string, Sprite> portraitDictionary = new Dictionary<string, Sprite>();
    public Dictionary<string, NPCData> npcDictionary = new Dictionary<string, NPCData>();

    DialogData dialogData;
    DialogNodeData dialogNodeData;

    public List<NPCData> npcDataList;

    void Awake()
    {
        LoadAllNPCs();
    }

    void Update()
    {

    }

    public void AddDialogToLog(DialogData dialogData)
    {
        // Appends without checking for duplicates.
        dialogLostList.Add(dialogData);
    }

    public DialogData LoadDialogAsset(TextAsset dialogTitle)
    {
        //Reading/Writing XML
        loadSerializer = new System.Xml.Serialization.XmlSerializer(typeof(DialogData));
        // Deserializes the XML into a new DialogData, keeps it as the handler's current dialog and
        // builds its node lookup. Malformed XML makes Deserialize throw.
        var loadReader = new StringReader(dialogTitle.text);

        dialogData = new DialogData();
        dialogData = (DialogData)loadSerializer.Deserialize(loadReader);
        dialogData.CreateDictionary();

        Debug.Log("dialog initialiized: " + dialogData.dialogTitle);

        return dialogData;
    }

    public void LoadAllNPCs()
    {
        npcDataList = new List<NPCData>();
        // Loads every NPCData asset under a Resources folder named Characters.
        npcDataList = Resources.LoadAll("Characters", typeof(NPCData)).Cast<NPCData>().ToArray().ToList();

        foreach(NPCData npcStorage in npcDataList)
        {
            Debug.Log("npc: " + npcStorage.npcID);
            // A later entry with the same id overwrites an earlier one. The dictionaries are never
            // cleared, so entries from earlier loads remain.
            npcDictionary[npcStorage.npcID] = npcStorage;

            foreach (NPCPortrait npcPortrait in npcStorage.npcPortraits)
            {
                portraitDictionary[npcPortrait.portraitID] = npcPortrait.portrait;
            }
        }
    }

    public List<NPCData> GetListOfAllNPCs()
    {
        LoadAllNPCs();
        return npcDataList;
    }
}
