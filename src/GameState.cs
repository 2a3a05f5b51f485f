using UnityEngine;

// This enum defines the different states the game can be in.
public enum GameState
{
    /// <summary>
    /// Unity serializes enum fields by their integer value, so inserting or reordering members
    /// shifts saved values.
    /// </summary>
    MainMenu,
    Pause,
    VideoCall,
    Classroom,
    Transition
}
