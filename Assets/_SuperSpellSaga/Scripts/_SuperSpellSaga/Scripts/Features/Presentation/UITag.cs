/*
 * Bit flags for UI groups; each member has its own bit, so tags combine with bitwise OR.
 */
using System;

namespace _SuperSpellSaga.Scripts.Features.Presentation
{
	[Flags] public enum UITag
	{
		Everything = 0x1,
		Main_UI = 0x2,
		Fight_UI = 0x4,
		FPS_Display = 0x8,
		Map_Buttons = 0x10,
		Characters = 0x20,
		Notifications = 0x40,
		ChatButton = 0x80
	}
}
