/// <summary>
/// Static holder for the achievement_initialization id string constant.
/// </summary>
public static class GooglePlayServicesIds
{
	public const string achievement_initialization = "YOUR_ACHIEVEMENT_ID";
}
