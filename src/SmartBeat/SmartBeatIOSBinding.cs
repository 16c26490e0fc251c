/*
 * Declares a class with no members in the SmartBeat namespace.
 */
namespace SmartBeat
{
    using TalsaRa;
    using UnityEngine;

    public class SmartBeatIOSBinding
    {
    }
}
