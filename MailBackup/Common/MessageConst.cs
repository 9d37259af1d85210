namespace MailBackup.Common
{
    using Logger;
    /// <summary>
    /// Holds the shared exception logger
    /// </summary>
    internal class MessageConst
    {
        /// <summary>
        /// Created once at type load and shared by every caller.
        /// </summary>
        internal static ExceptionLogger m_ExceptionLogger = new ExceptionLogger("MessageConst");
    }
}
