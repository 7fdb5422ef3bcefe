/*
 * Defines named string constants for achievement and leaderboard identifiers, with an achievement_
 * or leaderboard_ prefix on each name. Nothing is computed; the only state is these fixed values.
 */
namespace com.th
{
/// <summary>
/// The class is static, so it is never instantiated. C# copies const values into each caller at
/// compile time, so code that uses a changed value must be recompiled before it sees the change.
/// </summary>
public static class chemi
{
public const string achievement_bronze_diamond = "YOUR_ACHIEVEMENT_ID_BRONZE_DIAMOND";
/// <summary>
/// Leaderboard and achievement entries are interleaved, and their order carries no meaning because
/// each constant is read by name.
/// </summary>
public const string leaderboard_team_total_rankpoint = "YOUR_LEADERBOARD_ID_TEAM_TOTAL_RANKPOINT";
public const string achievement_best_of_survival = "YOUR_ACHIEVEMENT_ID_BEST_OF_SURVIVAL";
public const string achievement_silver_medal = "YOUR_ACHIEVEMENT_ID_SILVER_MEDAL";
/// <summary>
/// Every value in this class is distinct, so no two names stand for the same identifier.
/// </summary>
public const string achievement__ = "YOUR_ACHIEVEMENT_ID_UNNAMED";
public const string achievement_survival_hero = "YOUR_ACHIEVEMENT_ID_SURVIVAL_HERO";
public const string leaderboard_free_for_all_total_rankpoint = "YOUR_LEADERBOARD_ID_FREE_FOR_ALL_TOTAL_RANKPOINT";
public const string achievement_first_promotion = "YOUR_ACHIEVEMENT_ID_FIRST_PROMOTION";
public const string achievement_gacha_addict = "YOUR_ACHIEVEMENT_ID_GACHA_ADDICT";
public const string achievement_intermediate_survivor = "YOUR_ACHIEVEMENT_ID_INTERMEDIATE_SURVIVOR";
public const string achievement_collector = "YOUR_ACHIEVEMENT_ID_COLLECTOR";
public const string achievement_the_beginning_of_survival = "YOUR_ACHIEVEMENT_ID_BEGINNING_OF_SURVIVAL";
public const string achievement_maniac = "YOUR_ACHIEVEMENT_ID_MANIAC";
public const string achievement_survival_method = "YOUR_ACHIEVEMENT_ID_SURVIVAL_METHOD";
public const string achievement_gold_medal = "YOUR_ACHIEVEMENT_ID_GOLD_MEDAL";
public const string achievement_beginner_of_survival = "YOUR_ACHIEVEMENT_ID_BEGINNER_OF_SURVIVAL";
public const string achievement_gold_diamond = "YOUR_ACHIEVEMENT_ID_GOLD_DIAMOND";
public const string leaderboard_vs_world_free_for_all_best_point = "YOUR_LEADERBOARD_ID_VS_WORLD_FREE_FOR_ALL_BEST_POINT";
public const string achievement_survival_expert = "YOUR_ACHIEVEMENT_ID_SURVIVAL_EXPERT";
public const string leaderboard__ = "YOUR_LEADERBOARD_ID_UNNAMED";
public const string achievement_silver_diamond = "YOUR_ACHIEVEMENT_ID_SILVER_DIAMOND";
public const string achievement_god_of_survival = "YOUR_ACHIEVEMENT_ID_GOD_OF_SURVIVAL";
public const string achievement_master_of_survival = "YOUR_ACHIEVEMENT_ID_MASTER_OF_SURVIVAL";
/// <summary>
/// Adding an entry means adding one const line with a value not already used here.
/// </summary>
public const string leaderboard_vs_world_team_best_point = "YOUR_LEADERBOARD_ID_VS_WORLD_TEAM_BEST_POINT";
}
}
