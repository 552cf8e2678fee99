/*
 * String constants used as achievement identifiers. Each is a readable field name bound to an ID
 * string, and the class has no behaviour.
 */
using UnityEngine;

public static class AchievementConfig
{
	public const string achievement_thrilled_reader = "ACHIEVEMENT_ID_THRILLED_READER";

	public const string achievement_detective = "ACHIEVEMENT_ID_DETECTIVE";

	public const string achievement_customs_officer = "ACHIEVEMENT_ID_CUSTOMS_OFFICER";

	public const string achievement_rescuer = "ACHIEVEMENT_ID_RESCUER";

	public const string achievement_royal_keykeeper = "ACHIEVEMENT_ID_ROYAL_KEYKEEPER";
}
