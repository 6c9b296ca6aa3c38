/*
 * Three box states: Lock 0, Processing 1 and Unlock 2.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace ObvaRix.Mars.Models.Meta
{
    public enum BoxStatus
    {
        Lock,
        Processing,
        Unlock
    }
}
