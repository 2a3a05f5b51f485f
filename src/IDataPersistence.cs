/// <summary>
/// Lets an object restore its state from GameData and write it back.
/// </summary>
public interface IDataPersistence
{
    void LoadGame(GameData data);
    /// <summary>
    /// ref lets an implementer replace the caller's GameData instance.
    /// </summary>
    void SaveGame(ref GameData data);
}
