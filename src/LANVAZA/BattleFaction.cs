/*
 * Factions of a team fight (PlayerFightInfo.Faction): team1 is blue, team2 red.
 */
namespace LANVAZA
{
    public static class BattleFaction
    {
        public const int Blue = 1;
        public const int Red = 2;
    }
}
