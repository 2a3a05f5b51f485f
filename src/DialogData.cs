/*
 * Data model for a dialog graph stored as XML. A root Dialog element holds numbered nodes, and
 * each node carries text, speaker, portrait, links to following nodes, player responses,
 * conditions and side effects. After deserialization, CreateDictionary must run before nodes are
 * looked up by id. NewNodeId and AdjustHighestNodeId keep new ids above the existing ones.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
[XmlRoot("Dialog")]
public class DialogData
{
    [XmlElement("DialogTitle")]
    public string dialogTitle;

    [XmlElement]
    public int highestNodeId;

    [XmlElement]
    public bool hadDialog;

    [XmlElement]
    public string nameOfNPC = "";

    [XmlElement]
    public DialogSettings dialogSettings;

    [XmlElement("DialogNode")]
    public DialogNodeData[] dialogNodes;

    [XmlIgnore]
    public Dictionary<int, DialogNodeData> dialogNodeDictionary;

    public List<DialogNodeData> dialogNodeListForLog;

    /// <summary>
    /// A dialog's identity is its title, and the hash code follows it; a null title hashes to 0.
    /// </summary>
    public string Id { get => dialogTitle; }

    public override int GetHashCode() {
        return (Id == null) ? 0 : Id.GetHashCode();
    }

    /// <summary>
    /// Add throws on a duplicate node id, and dialogNodes must be non-null for the loop to run.
    /// </summary>
    public void CreateDictionary()
    {
        dialogNodeDictionary = new Dictionary<int, DialogNodeData>();
        foreach (DialogNodeData dNode in dialogNodes)
        {
            dialogNodeDictionary.Add(dNode.id, dNode);
        }
    }

    public bool GetHadDialog() { 
        return hadDialog;
    }

    public void SetHadDialog(bool hadD)
    {
        hadDialog = hadD;
    }

    /// <summary>
    /// The pre-increment stores and returns the new value, so a highestNodeId of 5 returns 6.
    /// </summary>
    public int NewNodeId()
    {
        return ++highestNodeId;
    }

    /// <summary>
    /// Raises the counter to the largest existing node id and never lowers it. Nodes 1, 4 and 9
    /// with highestNodeId 3 give 9, so the next NewNodeId returns 10.
    /// </summary>
    public void AdjustHighestNodeId()
    {
        var ids = dialogNodes.Select(n => n.id);
        if (!ids.Any()) return;

        var maxNodeId = ids.Max();
        if (maxNodeId > highestNodeId)
            highestNodeId = maxNodeId;
    }
}

[System.Serializable]
public class DialogNodeData
{
    // Default constructor.
    public DialogNodeData () { }

    [XmlAttribute] public int id;
    [XmlAttribute] public float rectx;
    [XmlAttribute] public float recty;

    /// <summary>
    /// Lists marked XmlElement are written as repeated elements without a wrapper element.
    /// </summary>
    [XmlElement] public List<int> nextNodes; // should be able to contain more than one child
    [XmlElement("Response")]
    public List<DialogResponse> responses = new List<DialogResponse>();

    [XmlElement] public string speaker;
    [XmlElement] public string dialogText;
    [XmlElement] public string portraitOwner;
    [XmlElement] public string portrait;
    [XmlElement] public bool startingPoint;

    [XmlElement] public string noteToTranslator;

    [XmlElement] public List<NodeCondition> conditionsToChange; // should be able to contain more than one child
    [XmlElement(IsNullable = false)] public List<NodeCondition> boolConditions;
    [XmlElement(IsNullable = false)] public string[] intConditions;
    [XmlElement] public List<string> events;
    [XmlElement] public List<string> evidenceToAdd;
    [XmlElement] public List<EvidenceToAdd> evidenceToAddNew;
    [XmlElement] public List<CasesToAdd> casesToAdd;

    /// <summary>
    /// Sets only the id, position, links, speaker and text; responses, conditions and the other
    /// fields keep their current values.
    /// </summary>
    public void InitialiseDialogNode
        (int nodeID, string nodeSpeaker, string nodeDialogText, List<int> next, float nodeXPos, float nodeYPos)
    {
        id = nodeID;
        rectx = nodeXPos;
        recty = nodeYPos;
        nextNodes = next;

        speaker = nodeSpeaker;
        dialogText = nodeDialogText;
    }
}

[System.Serializable]
[XmlType]
public class DialogResponse
{
    /// <summary>
    /// HideInInspector only hides the field in the Unity inspector; it is still written to XML.
    /// </summary>
    [HideInInspector]
    [XmlAttribute] public int responseID = -1; // local in node but unique after merging into dialog
    [XmlElement]
    public string responseText = "";

    [HideInInspector]
    [XmlAttribute] public float rectx;
    [HideInInspector]
    [XmlAttribute] public float recty;

    [XmlElement] public bool pickedResponse;
    [XmlElement] public bool alwaysDisplayResponse;
    [XmlElement] public bool interrogationOption;
    [HideInInspector]
    [XmlElement] public List<int> nextNodes;

    [XmlElement] public List<NodeCondition> conditions; // should be able to contain more than one child

    public void InitialiseResponse(float xPos, float yPos, int id)
    {
        rectx = xPos;
        recty = yPos;
        this.responseID = id;
    }

    public void SetRectPos(float x, float y)
    {
        rectx = x;
        recty = y;
    }
}

[System.Serializable]
[XmlType]
public class NodeCondition
{
    [XmlAttribute] public bool value;
    [XmlElement] public string condition;
    [HideInInspector]
    public int conditionIndex;
}

[System.Serializable]
[XmlType]
public class EvidenceToAdd
{
    [XmlElement] public bool isUpdate;
    [XmlElement] public string evidenceID;
    [XmlElement] public string descriptionID;
}

[System.Serializable]
[XmlType]
public class CasesToAdd
{
    [XmlElement] public bool isUpdate;
    [XmlElement] public string caseID;
    [XmlElement] public string caseLogID;
}

[System.Serializable]
public class DialogSettings
{
    [XmlElement] public bool isInterrogationDialog;
    [XmlElement] public string interactingNPC;
    /// <summary>
    /// When the XML leaves out these elements, the deserializer keeps the initializer values, so
    /// the greeting and goodbye default to included.
    /// </summary>
    [XmlElement] public bool includeDefaultGreeting = true;
    [XmlElement] public bool includeDefaultGoodbye = true;
    [XmlElement] public List<string> eventsAfterDialog = new List<string>();
}
