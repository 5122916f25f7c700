/// <summary>
/// Each achievement has an explicit code that does not follow declaration order (8 is declared
/// before 7), and 4, 11 and 15 name no member.
/// </summary>
public enum eGameCenterAchievement
{
	GA_NONE = 0,
	GA_COMPLETE_ALL_LEVELS = 1,
	GA_UNLOCK_ALL_PLANETS = 2,
	GA_CATCH_X_ALIENS = 3,
	GA_PLAY_LEAST_HOURS = 5,
	GA_DIE_X_TIMES = 6,
	GA_WIN_LEVEL_X_SCORE = 8,
	GA_PLAY_EACH_CHAR_X_TIME = 7,
	GA_EARN_ALL_STARS = 9,
	GA_PLAY_ONCE_DAY_FOR_WEEK = 10,
	GA_PLAY_X_TIMES = 12,
	GA_FINISH_FOREST_WORLD = 13,
	GA_UPGRADE_GADGET = 14,
	GA_LEADERBOARD_FIRST = 16,
	GA_FIRST_FIVE_LEVELS = 17
}
