namespace TORTEZA.PSTWriter
{
    #region Common Item
    /// <summary>
    /// CommonItemLiterals: base of the literals of each item kind
    /// </summary>
    class CommonItemLiterals
    {
    }
    #endregion

    #region Common Messages
    /// <summary>
    /// CommonMessageLiterals: the writer's messages and limits
    /// </summary>
    class CommonMessageLiterals
    {
        internal static string SessionNull = "Redemption session is null";
        internal static string DBNull = "PST store is null";
        internal static string PathNull = "PST path is null";
        internal static string ObjectNull = "Object is null";
        /// <summary>
        /// PST size limit until the writer is given one (2 GB)
        /// </summary>
        internal static long PSTMaxFileSizeLimit = 2147483648;
    }
    #endregion
}
