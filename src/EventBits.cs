/*
 * Flag set of event kinds. Each named member is a distinct single bit, so values combine with
 * bitwise OR.
 */
namespace Talkative
{
	using BehaviorTree;
	using System;

	[Flags]
	public enum EventBits
	{
		None						= 0,
		Click						= (1 << 0),
		PlayerApproached			= (1 << 1),
		PlayerInRange				= (1 << 2),
		PlayerOutOfRange			= (1 << 3),
		PlayerNearItem				= (1 << 4),
		PlayerNearPlant				= (1 << 5),
		PlayerNearBuilding			= (1 << 6),
		TimedOut					= (1 << 7),
		SpeakMessage				= (1 << 8),
		ChatMessage					= (1 << 9),
		WidgetActivated				= (1 << 10),
		WidgetDeactivated			= (1 << 11),
		/// <summary>
		/// No member here uses bits 12 and 13; the action kinds start at bit 14.
		/// </summary>
		WorldAction					= (1 << 14),
		SystemAction				= (1 << 15),
		PlayerAction				= (1 << 16),
		CharacterAction				= (1 << 17),
		UIAction					= (1 << 18),
		NoPermitAction				= (1 << 19),

		/// <summary>
		/// Max is bit 22 (4194304), which is above every named flag.
		/// </summary>
		Max							= (1 << 22),
	};
}
