/*
 * Holds one NPC's speaker data: a localized name, a hex colour code used in rich-text colour tags,
 * and named portraits.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Localization;

[CreateAssetMenu(menuName = "Data/NPC Data")]
public class NPCData : ScriptableObject
{
    public string npcID;
    public LocalizedString speakerLocalized;
    public string speakerName;
    public string colorCode = "DB8D1A";
    public List<NPCPortrait> npcPortraits;
 
    /// <summary>
    /// Returns the portrait IDs in the same order as npcPortraits, duplicates included.
    /// </summary>
    public string[] GetPortraitIDArray()
    {
        List<string> portraitIDArray = new List<string>();
        
        foreach (NPCPortrait portrait in npcPortraits)
        {
            portraitIDArray.Add(portrait.portraitID);
        }

        return portraitIDArray.ToArray();
    }
}

[System.Serializable]
public class NPCPortrait
{
    public string portraitID;
    public Sprite portrait;
}

[System.Serializable]
public class PortraitEntry
{
    public string portraitID;
    public Sprite portrait;
}
