/*
 * Lists the scenario kinds, marked Serializable so values can be stored.
 */
using System;
using UnityEngine;

[Serializable]
public enum ScenarioType
{
    Diversity,
    Family,
    Handicap
}
