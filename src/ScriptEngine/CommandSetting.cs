using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Settings asset assigned to an engine in its scene.
    /// </summary>
    public class CommandSetting : ScriptableObject
    {
    }
}
