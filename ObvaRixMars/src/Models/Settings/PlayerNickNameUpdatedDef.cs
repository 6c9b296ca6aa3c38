/*
 * Response emitted by PutPlayerNicknameRequest; it adds nothing to Meta AuthResult.
 */
using ObvaRix.Mars.Models.Meta;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Settings
{
	public class PlayerNickNameUpdatedDef : AuthResult
	{
	}
}
