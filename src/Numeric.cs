/*
 * Arithmetic nodes that change a numeric blackboard variable through Operators.AddVarNumber,
 * passing a sign of +1 or -1 so one routine serves both directions. Add and Subtract first resolve
 * their Value text with the blackboard's expression parser; Inc and Dec pass a fixed IntValue of
 * 1. In all four, an InvalidValue result raises a context exception with the operator's message,
 * Ok returns true, and any other result returns false.
 */
namespace Talkative
{
	using BehaviorTree;

	public class AddNode : Node
	{
		private string name;
		private string value;

		public string VarName { get { return name; } }
		public string Value { get { return value; } }

		private AddNode()
			: base()
		{
		}

		public AddNode(string name, string value)
			: base("Add")
		{
			this.name = name;
			this.value = value;
		}

		public override FlowControl Execute(IContext context)
		{
			// The steps must run in this order: parse the value text, resolve its variable
			// references against the same blackboard, and only then read the result as a number.
			VariableExprParser parser = context.Blackboard.ExprParser;
			parser.Parse(value);
			parser.ResolveVariableRef(context.Blackboard, value);

			IBValue val = parser.GetResolvedValue(ValueType.Number);
			string errMsg = string.Empty;
			// The "AddNode" label is passed along with errMsg to AddVarNumber. For example, name
			// "gold" with value "5" calls AddVarNumber with the number 5 and sign +1.
			Operators.OpResult result = Operators.AddVarNumber(context.Blackboard, name, val, +1, "AddNode", ref errMsg);

			if (result == Operators.OpResult.InvalidValue)
				return context.Exception(errMsg);

			return context.Return(result == Operators.OpResult.Ok);
		}
	}

	public class SubtractNode : Node
	{
		private string name;
		private string value;

		public string VarName { get { return name; } }
		public string Value { get { return value; } }

		private SubtractNode()
			: base()
		{
		}

		public SubtractNode(string name, string value)
			: base("Subtract")
		{
			this.name = name;
			this.value = value;
		}

		public override FlowControl Execute(IContext context)
		{
			VariableExprParser parser = context.Blackboard.ExprParser;
			parser.Parse(value);
			parser.ResolveVariableRef(context.Blackboard, value);

			IBValue val = parser.GetResolvedValue(ValueType.Number);
			string errMsg = string.Empty;
			// The sign -1 is the only difference from AddNode's call.
			Operators.OpResult result = Operators.AddVarNumber(context.Blackboard, name, val, -1, "SubtractNode", ref errMsg);

			if (result == Operators.OpResult.InvalidValue)
				return context.Exception(errMsg);

			return context.Return(result == Operators.OpResult.Ok);
		}
	}

	public class IncNode : Node
	{
		private string name;

		public string VarName { get { return name; } }

		private IncNode()
			: base()
		{
		}

		public IncNode(string name)
			: base("Inc")
		{
			this.name = name;
		}

		public override FlowControl Execute(IContext context)
		{
			string errMsg = string.Empty;
			// No parsing is needed here, because the operand is the constant 1 with sign +1.
			Operators.OpResult result = Operators.AddVarNumber(context.Blackboard, name, new IntValue(1), +1, "IncNode", ref errMsg);

			if (result == Operators.OpResult.InvalidValue)
				return context.Exception(errMsg);

			return context.Return(result == Operators.OpResult.Ok);
		}
	}

	public class DecNode : Node
	{
		private string name;

		public string VarName { get { return name; } }

		private DecNode()
			: base()
		{
		}

		public DecNode(string name)
			: base("Dec")
		{
			this.name = name;
		}

		public override FlowControl Execute(IContext context)
		{
			string errMsg = string.Empty;
			// Same constant 1 as IncNode, but with sign -1.
			Operators.OpResult result = Operators.AddVarNumber(context.Blackboard, name, new IntValue(1), -1, "DecNode", ref errMsg);

			if (result == Operators.OpResult.InvalidValue)
				return context.Exception(errMsg);

			return context.Return(result == Operators.OpResult.Ok);
		}
	}
}
