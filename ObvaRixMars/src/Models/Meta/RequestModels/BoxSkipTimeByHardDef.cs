/*
 * An AuthResult response type that adds no fields of its own.
 */
namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class BoxSkipTimeByHardDef : AuthResult
    {
        private BoxSkipTimeByHardDef() { }
    }
}
