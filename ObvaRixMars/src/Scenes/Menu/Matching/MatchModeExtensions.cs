/*
 * Maps match modes to short string names: Solo yields "classic", and every other mode yields
 * "duo".
 */
namespace ObvaRix.Mars.Scenes.Menu.Matching
{
    public static class MatchModeExtensions
    {
        const string SoloName = "classic";
        const string DuoName = "duo";
        
        public static string GetName(this MatchMode matchMode) => matchMode == MatchMode.Solo ? SoloName : DuoName;
    }
}
