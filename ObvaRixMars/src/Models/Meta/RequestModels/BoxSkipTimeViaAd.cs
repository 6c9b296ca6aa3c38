/*
 * An AuthResult response type that adds no fields of its own.
 */
namespace ObvaRix.Mars.Models.Meta.RequestModels
{
    public class BoxSkipTimeViaAd : AuthResult
    {
        private BoxSkipTimeViaAd() { }
    }
}
