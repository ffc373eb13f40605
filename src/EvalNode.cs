/*
 * Evaluates the stored expression on the blackboard for its effect and returns true once Evaluate
 * returns. Any value the evaluation produces is not used.
 */
using BehaviorTree;

namespace Talkative
{
    public class EvalNode : Node
    {
        private string expr;
        public string Expr
        {
            get { return expr; }
        }
        
        private EvalNode() { }
        
        public EvalNode(string expr)
            : base("Eval")
        {
            this.expr = expr;
        }
        
        public override FlowControl Execute(IContext context)
        {
            context.Blackboard.Evaluate(expr);
            return context.Return(true);
        }
    }
}
