using System.Collections.Generic;

/// <summary>
/// A level behaviour whose settings are kept in the level data and edited in the level editor.
/// </summary>
public interface SerializableGameBehaviour
{
    void GameBehaviourDefaultInitialize();
    void GameBehaviourDeserialize(Dictionary<string, object> data);
    Dictionary<string, object> GameBehaviourSerialize();
}
