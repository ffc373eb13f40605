/*
 * Defines a quest trigger node that stores a quest ID, stage and completion state, and picks its
 * trigger priority from the stage.
 */
using System;
using BehaviorTree;

namespace Talkative
{
	//
	// 任務トリガノード
	//
	public class QuestNode : TriggerNode
	{
		public const int QUEST_TRIGGER_PRIORITY	= 100;		// 任務受注によるトリガ優先度
		public const int PRE_QUEST_TRIGGER_PRIORITY	= 90;	// 任務前提トリガ優先度

		private int	id;		// 任務ID
		private int	phase;	// 任務ステージ（0は前提としてロード）
		private int	cond;	// 達成状況

		public int ID
		{
			get	{ return id; }
		}
		public int Phase
		{
			get	{ return phase; }
		}
		public int Cond
		{
			get	{ return cond; }
		}

		/// <summary>
		/// Stage 0 gets priority 90 instead of 100; the final base argument is always true.
		/// </summary>
		public QuestNode(TriggerScope scope, int id, int phase, int cond,
							int period, int ratio, int count)
							: base(scope, (phase == 0) ? PRE_QUEST_TRIGGER_PRIORITY : QUEST_TRIGGER_PRIORITY,
									period, ratio, count, true)
		{
			this.id			= id;
			this.phase		= phase;
			this.cond		= cond;
			this.nodeName	= "Quest";
		}

		/// <summary>
		/// Quest 5 at stage 2 formats as Name[Q=5,P=2]; Cond is left out.
		/// </summary>
		public override string ToString()
		{
			return	String.Format("{0}[Q={1},P={2}]", Name, ID, Phase);
		}
	}
}
