/*
 * Holds enums describing what ad-hoc queries may contain. The allowed-token enum takes its values
 * from ScriptDom's TSqlTokenType, so a parsed token's type can be tested against it by value. The
 * three type enums declare no members.
 */
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace NetOpenX.Rest.Core.Helper
{
    /// <summary>
    /// What an ad-hoc query may hold in its WHERE, GROUP BY and ORDER BY clauses.
    /// </summary>
    public static class QueryWhiteList
    {
        /// <summary>Numeric SQL types.</summary>
        public enum sqlTypeOfNum
        {
        }

        /// <summary>String SQL types.</summary>
        public enum sqlTypeOfString
        {
        }

        /// <summary>Kinds of the ERP's tables.</summary>
        public enum dorlevelTypeOfTable
        {
        }

        /// <summary>The T-SQL tokens allowed in the checked clauses; the values are the parser's token types.</summary>
        public enum QueryWhiteListTokens
        {
            /// <summary>
            /// EndOfFile and WhiteSpace are needed because every token stream ends in EndOfFile and
            /// whitespace separates tokens. No comment token or Semicolon is listed, so a clause
            /// holding either one fails the check.
            /// </summary>
            EndOfFile = TSqlTokenType.EndOfFile,
            WhiteSpace = TSqlTokenType.WhiteSpace,
            Identifier = TSqlTokenType.Identifier,
            QuotedIdentifier = TSqlTokenType.QuotedIdentifier,
            Integer = TSqlTokenType.Integer,
            Numeric = TSqlTokenType.Numeric,
            Real = TSqlTokenType.Real,
            Money = TSqlTokenType.Money,
            AsciiStringLiteral = TSqlTokenType.AsciiStringLiteral,
            UnicodeStringLiteral = TSqlTokenType.UnicodeStringLiteral,
            /// <summary>
            /// Dot allows qualified names such as T.KOD.
            /// </summary>
            Dot = TSqlTokenType.Dot,
            Comma = TSqlTokenType.Comma,
            LeftParenthesis = TSqlTokenType.LeftParenthesis,
            RightParenthesis = TSqlTokenType.RightParenthesis,
            EqualsSign = TSqlTokenType.EqualsSign,
            LessThan = TSqlTokenType.LessThan,
            GreaterThan = TSqlTokenType.GreaterThan,
            Bang = TSqlTokenType.Bang,
            Plus = TSqlTokenType.Plus,
            Minus = TSqlTokenType.Minus,
            Star = TSqlTokenType.Star,
            Divide = TSqlTokenType.Divide,
            /// <summary>
            /// PercentSign is the modulo operator. A '%' inside a LIKE pattern belongs to the
            /// string literal token.
            /// </summary>
            PercentSign = TSqlTokenType.PercentSign,
            And = TSqlTokenType.And,
            Or = TSqlTokenType.Or,
            Not = TSqlTokenType.Not,
            Like = TSqlTokenType.Like,
            In = TSqlTokenType.In,
            Is = TSqlTokenType.Is,
            Null = TSqlTokenType.Null,
            Between = TSqlTokenType.Between,
            /// <summary>
            /// Exists, In, Select and From together allow subqueries inside the checked clauses.
            /// </summary>
            Exists = TSqlTokenType.Exists,
            Case = TSqlTokenType.Case,
            When = TSqlTokenType.When,
            Then = TSqlTokenType.Then,
            Else = TSqlTokenType.Else,
            End = TSqlTokenType.End,
            As = TSqlTokenType.As,
            Where = TSqlTokenType.Where,
            Select = TSqlTokenType.Select,
            From = TSqlTokenType.From,
            Group = TSqlTokenType.Group,
            Order = TSqlTokenType.Order,
            By = TSqlTokenType.By,
            Asc = TSqlTokenType.Asc,
            Desc = TSqlTokenType.Desc
        }
    }
}
