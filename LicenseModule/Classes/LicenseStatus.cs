using System;

namespace LicenseModule.Classes
{
    /// <summary>
    /// Object containing all necessary informations about license validity
    /// </summary>
    public class LicenseStatus
    {
        /// <summary>
        /// ActivationId of license - 0 for trial license
        /// </summary>
        public long ActivationID { get; set; }

        /// <summary>
        /// True if license is activated - always true for trial license
        /// </summary>
        public bool ActivationStatus { get; set; }

        /// <summary>
        /// Count of license
        /// </summary>
        public int Quota { get; set; }

        /// <summary>
        /// Count of license not consumed yet
        /// </summary>
        public int Remaining { get; set; }

        /// <summary>
        /// Count of consumed license
        /// </summary>
        public int Consumed { get; set; }

        /// <summary>
        /// Optional message to provide users with more clear informations about license status
        /// </summary>
        public string Message { get; set; }
    }
}
