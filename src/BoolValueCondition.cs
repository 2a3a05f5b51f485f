/*
 * Asset holding one named boolean game-state flag and its starting value.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Data/Game State Bool")]
public class BoolValueCondition : ScriptableObject
{ 
    public string conditionID;
    public bool value; 
}
