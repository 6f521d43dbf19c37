/*
 * Maps notification type strings to group names. Null, empty or unknown types fall into
 * DEFAULT_GROUP. The numeric id is derived from the group name alone, so every type in one group
 * gets the same id.
 */
using System;

public class UTNotificationConfig
{
	public const String DEFAULT_GROUP = "DEFAULT_GROUP";
	public const String DWC_GROUP = "DWC_GROUP";
	public const String QUEST_GROUP = "QUEST_GROUP";
	public const String FRIEND_GROUP = "FRIEND_GROUP";
	public const String IDLE_GROUP = "IDLE_GROUP";
	public const String HERO_KEYS_GROUP = "HERO_KEYS_GROUP";
	public const String SPELL_REQUEST_GROUP = "SPELL_REQUEST_GROUP";

	public string GetNotificationGroup(String type)
	{
		if (String.IsNullOrEmpty(type))
		{
			return DEFAULT_GROUP;
		}

		if (type == "DWC_AVAILABLE" || type == "DWC_AVAILABLE")
		{
			return DWC_GROUP;
		}

		if (type == "QUEST_READY_TO_COLLECT" || type == "QUEST_READY_TO_START")
		{
			return QUEST_GROUP;
		}

		if (type == "FRIEND_BONUS_READY_TO_COLLECT")
		{
			return FRIEND_GROUP;
		}

		if (type == "IDLE_REWARD_READY_TO_COLLECT")
		{
			return IDLE_GROUP;
		}

		if (type == "HERO_KEYS_READY_TO_COLLECT")
		{
			return HERO_KEYS_GROUP;
		}

		if (type == "SPELL_REQUEST_READY_TO_START")
		{
			return SPELL_REQUEST_GROUP;
		}

		return DEFAULT_GROUP;
	}

	/// <summary>
	/// QUEST_READY_TO_COLLECT and QUEST_READY_TO_START both resolve to QUEST_GROUP and so yield the
	/// same hash. Null input and unknown types share the hash of DEFAULT_GROUP.
	/// </summary>
	public Int32 GetNotificationId(String type)
	{
		return this.GetNotificationGroup(type).GetHashCode();
	}
}
