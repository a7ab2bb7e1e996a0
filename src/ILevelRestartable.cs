using UnityEngine;

/// <summary>
/// Implementing this interface signifies that the MonoBehaviour has functionality that must be ran manually upon restarting a level, in addition to its Start method.
/// </summary>
interface ILevelRestartable
{
    /// <summary>
    /// Specifies what should happen when the restart is triggered.
    /// </summary>
    void OnLevelRestart();
}
