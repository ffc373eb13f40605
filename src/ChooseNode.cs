/*
 * Holds a choice prompt and its options; each option is spread across five parallel lists that
 * share one index. Execute resolves the stored prompt template against the blackboard into Text.
 * It then makes this node the context's pending node and finishes the run, so the choice is left
 * to whatever reads PendingNode.
 */
using System.Collections.Generic;
using BehaviorTree;

namespace Talkative
{
	public class ChooseNode: BehaviorTree.Node
	{
		private string text;
		public string Text
        {
			get { return text; }
		}

		/// <summary>
		/// originText is the unresolved template. text holds the result of the last Execute and
		/// stays null until Execute first runs.
		/// </summary>
		private string originText;
		private bool shuffle;
		public bool Shuffle
        {
			get { return shuffle; }
		}

		private List<string> labels = new List<string>();
		public List<string> Labels
        {
			get { return labels; }
		}
        
		private List<string> refIDs = new List<string>();
		public List<string> RefIDs
        {
			get { return refIDs; }
		}

        private List<string> eventIDs = new List<string>();
        public List<string> EventIDs
        {
            get { return eventIDs; }
        }

		private List<string> parameters = new List<string>();
		public List<string> Params
        {
			get { return parameters; }
		}

        private List<string> disableIfs = new List<string>();
        public List<string> DisableIfs
        {
            get { return disableIfs; }
        }

		/// <summary>
		/// Count reads labels only. AddOption grows all five lists together, so index i in each
		/// list describes option i.
		/// </summary>
		public int Count
        {
			get { return labels.Count; }
		}


		private ChooseNode() {}
		public ChooseNode(string text, bool shuffle)
            : base("Choose")
        {
			originText = text;
			this.shuffle = shuffle;
		}

		/// <summary>
		/// Only the template changes here; Text keeps its old resolved value until the next
		/// Execute.
		/// </summary>
		public void SetText(string text)
        {
			originText = text;
		}

		public void AddOption(string label, string refID, string eventID, string param, string disableIf)
        {
			labels.Add(label);
            refIDs.Add(refID);
            eventIDs.Add(eventID);
            parameters.Add(param);
            disableIfs.Add(disableIf);
		}

		public override FlowControl Execute(IContext context)
        {
            Blackboard blackboard = context.Blackboard;

            VariableExprParser parser = blackboard.ExprParser;
            // The template is parsed first and its variable references are then resolved from the
            // blackboard, before the result is requested as a string.
            parser.Parse(originText, true);
            parser.ResolveVariableRef(blackboard, originText);

            IBValue resolvedText = parser.GetResolvedValue(Const.STRING);
            text = resolvedText.ToString();
            
			context.PendingNode = this;
			return context.Finish();
		}
	}
}
