using System.ComponentModel;

namespace Ionic
{
    /// <summary>
    /// The comparison operator used when evaluating a condition.
    /// </summary>
    internal enum ComparisonOperator
    {
        /// <summary>
        /// greater than
        /// </summary>
        [Description(">")]
        GreaterThan = 0,

        /// <summary>
        /// greater than or equal to
        /// </summary>
        [Description(">=")]
        GreaterThanOrEqualTo,

        /// <summary>
        /// lesser than
        /// </summary>
        [Description("<")]
        LesserThan,

        /// <summary>
        /// lesser than or equal to
        /// </summary>
        [Description("<=")]
        LesserThanOrEqualTo,

        /// <summary>
        /// equal to
        /// </summary>
        [Description("=")]
        EqualTo,

        /// <summary>
        /// not equal to
        /// </summary>
        [Description("!=")]
        NotEqualTo,
    }

    /// <summary>
    /// How multiple conditions relate to each other.
    /// </summary>
    internal enum LogicalConjunction
    {
        /// <summary>
        /// No logical conjunction - conditions stand alone.
        /// </summary>
        NONE,

        /// <summary>
        /// The conjunction is "AND"
        /// </summary>
        AND,

        /// <summary>
        /// The conjunction is "OR"
        /// </summary>
        OR,

        /// <summary>
        /// The conjunction is  "XOR"
        /// </summary>
        XOR
    }


    /// <summary>
    /// Which of the three times associated with the file system is used.
    /// </summary>
    internal enum WhichTime
    {
        /// <summary>
        /// Denotes the time the file was last Accessed
        /// </summary>
        atime,

        /// <summary>
        /// Denotes the time the file was last modified
        /// </summary>
        mtime,

        /// <summary>
        /// Denotes the time the file was created
        /// </summary>
        ctime
    }
}
