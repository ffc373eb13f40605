/*
 * Town-kind flags: ResidentTown combines MyTown, FriendTown and OtherTown, and Any adds NpcTown.
 * DialogResult holds two outcomes.
 */
namespace Talkative
{
	using BehaviorTree;
	using System;

	[Flags]
	public enum TriggerScope
	{
		None = 0,
		MyTown = (1 << 0),
		FriendTown = (1 << 1),
		OtherTown = (1 << 2),
		NpcTown = (1 << 3),
		ResidentTown = (MyTown | OtherTown | FriendTown),
		Any = (MyTown | FriendTown | OtherTown | NpcTown),
	};

	public enum DialogResult
	{
		OK,
		FileNotFound,
	};
}
