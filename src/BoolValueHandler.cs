/*
 * Holds the live table of named boolean game-state flags, seeded at Start from every
 * BoolValueCondition asset in a Resources folder; later reads and writes go to the table, not to
 * the assets.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BoolValueHandler : MonoBehaviour
{
    private Dictionary<string, bool> boolValueConditions = new Dictionary<string, bool>();
    private List<BoolValueCondition> boolValueList = new List<BoolValueCondition>();

    // Start is called before the first frame update
    void Start()
    {
        LoadAllBools();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void LoadAllBools()
    {
        boolValueList = new List<BoolValueCondition>();
        boolValueList = Resources.LoadAll("Data/Bools", typeof(BoolValueCondition)).Cast<BoolValueCondition>().ToArray().ToList();
        foreach (BoolValueCondition _boolValueCondition in boolValueList)
        {
            // Dictionary.Add throws if an ID is already present, so duplicate IDs across assets,
            // or a second call, fail here.
            boolValueConditions.Add(_boolValueCondition.conditionID, _boolValueCondition.value);
        }
    }

    public void SetBoolValue(string boolID, bool newValue)
    {
        // Indexer assignment adds an unknown ID, while GetBoolValue throws KeyNotFoundException
        // for one.
        boolValueConditions[boolID] = newValue;
    }

    public bool GetBoolValue(string boolID)
    {
        return boolValueConditions[boolID];
    }

    /// <summary>
    /// Sets every bool value to false
    /// </summary>
    public void ResetAllBools()
    {
        // Only IDs that came from loaded assets are reset.
        foreach (BoolValueCondition _boolValue in boolValueList)
        {
            if (boolValueConditions.ContainsKey(_boolValue.conditionID))
            {
                boolValueConditions[_boolValue.conditionID] = false;
            }
        }
    }
}
