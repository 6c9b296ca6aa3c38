/*
 * Internal Effect helpers. Copy builds a new effect with only EndsAfter replaced, and Equals
 * treats two effects as matching when Id and Identity agree, ignoring both timestamps.
 */
namespace ObvaRix.Mars.Engine.Models.World
{
	internal static class Extensions
	{
		public static Effect Copy(this Effect effect, long endsAfter)
		{
			return new Effect
			{
				Id = effect.Id,
				Identity = effect.Identity,
				CreatedAt = effect.CreatedAt,
				EndsAfter = endsAfter
			};
		}

		public static bool Equals(this Effect effect, Effect other)
		{
			return effect.Id == other.Id && effect.Identity == other.Identity;
		}
	}
}
