namespace CSVWriter
{
    /// <summary>
    /// Defines the <see cref="Message" />
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Defines the _CHAT
        /// </summary>
        public const string _CHAT = "FileItems.ChatRecord";

        /// <summary>
        /// Defines the _CALL
        /// </summary>
        public const string _CALL = "FileItems.CallRecord";

        /// <summary>
        /// Defines the _SMS
        /// </summary>
        public const string _SMS = "FileItems.SMSRecord";

        /// <summary>
        /// Defines the _ChatID
        /// </summary>
        public const string _ChatID = "ChatID";

        /// <summary>
        /// Defines the _CallID
        /// </summary>
        public const string _CallID = "CallID";

        /// <summary>
        /// Defines the _SMSID
        /// </summary>
        public const string _SMSID = "SMSID";

        /// <summary>
        /// Defines the _MethodName
        /// </summary>
        public const string _MethodName = "GetUniqueId";

        /// <summary>
        /// Defines the UseOffice_RegKey
        /// </summary>
        public const string UseOffice_RegKey = "YOUR_USEOFFICE_REG_KEY";

        /// <summary>
        /// Defines the _String_Md5_messanger
        /// </summary>
        public const string _String_Md5_messanger = "MessengerMD5";
    }
}
