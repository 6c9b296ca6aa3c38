/*
 * A list of player equipment entries that also carries the IJsonSerializable marker.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class PlayerEquipmentsDef : List<PlayerEquipmentDef>, IJsonSerializable
    {
    }
}
