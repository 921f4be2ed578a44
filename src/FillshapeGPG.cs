/// <summary>
/// Groups the string identifiers for the game's achievements, plus one leaderboard under
/// leaderboard_top, as compile-time constants in a static class that cannot be instantiated.
/// Callers refer to an achievement by constant name and pass the string on. Because the members are
/// const, their values are copied into calling code when it is compiled, so changing a value means
/// rebuilding whatever uses it. The declarations are not in numeric order (for example
/// achievement_league_17 sits after successful_day_3), so find entries by name rather than by
/// position.
/// </summary>
public static class FillshapeGPG
{
    public const string achievement_winner_2 = "ACHIEVEMENT_WINNER_2_ID";
    public const string achievement_winner_3 = "ACHIEVEMENT_WINNER_3_ID";
    public const string achievement_winner_4 = "ACHIEVEMENT_WINNER_4_ID";
    public const string achievement_winner_5 = "ACHIEVEMENT_WINNER_5_ID";
    public const string achievement_hero_of_the_day = "ACHIEVEMENT_HERO_OF_THE_DAY_ID";
    public const string achievement_league_3 = "ACHIEVEMENT_LEAGUE_3_ID";
    public const string achievement_league_4 = "ACHIEVEMENT_LEAGUE_4_ID";
    public const string achievement_league_9 = "ACHIEVEMENT_LEAGUE_9_ID";
    public const string achievement_league_10 = "ACHIEVEMENT_LEAGUE_10_ID";
    public const string achievement_league_11 = "ACHIEVEMENT_LEAGUE_11_ID";
    public const string achievement_league_12 = "ACHIEVEMENT_LEAGUE_12_ID";
    public const string achievement_league_13 = "ACHIEVEMENT_LEAGUE_13_ID";
    public const string achievement_league_14 = "ACHIEVEMENT_LEAGUE_14_ID";
    public const string achievement_league_15 = "ACHIEVEMENT_LEAGUE_15_ID";
    public const string achievement_league_16 = "ACHIEVEMENT_LEAGUE_16_ID";
    public const string achievement_unbeatable_2 = "ACHIEVEMENT_UNBEATABLE_2_ID";
    public const string achievement_league_18 = "ACHIEVEMENT_LEAGUE_18_ID";
    public const string achievement_league_19 = "ACHIEVEMENT_LEAGUE_19_ID";
    public const string achievement_champion = "ACHIEVEMENT_CHAMPION_ID";
    public const string achievement_league_1 = "ACHIEVEMENT_LEAGUE_1_ID";
    public const string achievement_league_2 = "ACHIEVEMENT_LEAGUE_2_ID";
    public const string achievement_winner = "ACHIEVEMENT_WINNER_ID";
    public const string achievement_reporter = "ACHIEVEMENT_REPORTER_ID";
    public const string achievement_league_5 = "ACHIEVEMENT_LEAGUE_5_ID";
    public const string achievement_league_6 = "ACHIEVEMENT_LEAGUE_6_ID";
    public const string achievement_league_7 = "ACHIEVEMENT_LEAGUE_7_ID";
    public const string achievement_league_8 = "ACHIEVEMENT_LEAGUE_8_ID";
    public const string achievement_reporter_2 = "ACHIEVEMENT_REPORTER_2_ID";
    public const string achievement_successful_day_1 = "ACHIEVEMENT_SUCCESSFUL_DAY_1_ID";
    public const string achievement_successful_day_2 = "ACHIEVEMENT_SUCCESSFUL_DAY_2_ID";
    public const string achievement_successful_day_3 = "ACHIEVEMENT_SUCCESSFUL_DAY_3_ID";
    public const string achievement_league_17 = "ACHIEVEMENT_LEAGUE_17_ID";
    public const string achievement_unbeatable_3 = "ACHIEVEMENT_UNBEATABLE_3_ID";
    public const string leaderboard_top = "LEADERBOARD_TOP_ID";
    public const string achievement_traveller_2 = "ACHIEVEMENT_TRAVELLER_2_ID";
    public const string achievement_traveller_3 = "ACHIEVEMENT_TRAVELLER_3_ID";
    public const string achievement_traveller_4 = "ACHIEVEMENT_TRAVELLER_4_ID";
    public const string achievement_traveller_5 = "ACHIEVEMENT_TRAVELLER_5_ID";
    public const string achievement_traveller_6 = "ACHIEVEMENT_TRAVELLER_6_ID";
    public const string achievement_traveller_7 = "ACHIEVEMENT_TRAVELLER_7_ID";
    public const string achievement_traveller_8 = "ACHIEVEMENT_TRAVELLER_8_ID";
    public const string achievement_traveller_9 = "ACHIEVEMENT_TRAVELLER_9_ID";
    public const string achievement_unbeatable = "ACHIEVEMENT_UNBEATABLE_ID";
    public const string achievement_great_start = "ACHIEVEMENT_GREAT_START_ID";
    public const string achievement_traveller = "ACHIEVEMENT_TRAVELLER_ID";
}
