using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace NetOpenX.Rest.Core.Helper.QueryBlackListHelper
{
    /// <summary>Gives a parsed T-SQL fragment back as the text it was parsed from, every clause included.</summary>
    public static class SqlPrint
    {
        public static string GetString(TSqlFragment fragment)
        {
            var script = new StringBuilder();
            for (var i = fragment.FirstTokenIndex; i <= fragment.LastTokenIndex; i++)
            {
                script.Append(fragment.ScriptTokenStream[i].Text);
            }
            return script.ToString();
        }
    }

    /// <summary>
    /// Finds what an ad-hoc query must never hold: dynamic SQL and procedure calls, deletes and truncates, merges,
    /// reads from outside sources, waits and server commands.
    /// </summary>
    public class BlackListVisitor : TSqlFragmentVisitor
    {
        private string invalid;

        /// <summary>The first forbidden fragment found, or null.</summary>
        public string IsThereInvalidFragment()
        {
            return invalid;
        }

        private void Found(TSqlFragment node)
        {
            if (invalid == null)
            {
                invalid = node.GetType().Name;
            }
        }

        public override void Visit(ExecuteStatement node) { Found(node); }

        public override void Visit(ExecuteInsertSource node) { Found(node); }

        public override void Visit(DeleteStatement node) { Found(node); }

        public override void Visit(TruncateTableStatement node) { Found(node); }

        public override void Visit(MergeStatement node) { Found(node); }

        public override void Visit(OpenRowsetTableReference node) { Found(node); }

        public override void Visit(OpenQueryTableReference node) { Found(node); }

        public override void Visit(AdHocTableReference node) { Found(node); }

        public override void Visit(BulkOpenRowset node) { Found(node); }

        public override void Visit(WaitForStatement node) { Found(node); }

        public override void Visit(ShutdownStatement node) { Found(node); }

        public override void Visit(KillStatement node) { Found(node); }
    }
}
