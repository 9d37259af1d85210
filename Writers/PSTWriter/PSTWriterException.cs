/*
 * Defines an exception that carries its own text and integer code, read through WriterMessage and
 * ErrorCode rather than the base Message. One constructor takes free text and leaves the code at
 * 0. The other maps an error-code value to a text from CommonMessageLiterals and stores that
 * value's integer.
 */
using System;

namespace TORTEZA.PSTWriter
{
    enum PSTErrorCode
    {
        SessionNull = 1,
        DatabaseNull = 2,
        DocumentNull = 3,
        VersionNull = 4,
        PathNull = 5,
        ObjectNull = 6
    }

    class PSTWriterException : Exception
    {
        private string f_Message = null;
        /// <summary>
        /// Stays 0 unless the error-code constructor sets it, so 0 marks a free-text exception.
        /// </summary>
        private int f_ErrorCode = 0;

        public string WriterMessage
        {
            get
            {
                return f_Message;
            }
        }

        public int ErrorCode
        {
            get
            {
                return f_ErrorCode;
            }
        }

        internal PSTWriterException(string p_Message)
        {
            f_Message = p_Message;
        }

        internal PSTWriterException(PSTErrorCode p_objErrorCode)
        {
            // For example, PSTErrorCode.PathNull stores the PathNull text and code 5.
            switch (p_objErrorCode)
            {
                case PSTErrorCode.SessionNull:
                    f_Message = CommonMessageLiterals.SessionNull;
                    f_ErrorCode = (int)PSTErrorCode.SessionNull;
                    break;
                case PSTErrorCode.DatabaseNull:
                    f_Message = CommonMessageLiterals.DBNull;
                    f_ErrorCode = (int)PSTErrorCode.DatabaseNull;
                    break;
                case PSTErrorCode.PathNull:
                    f_Message = CommonMessageLiterals.PathNull;
                    f_ErrorCode = (int)PSTErrorCode.PathNull;
                    break;
                case PSTErrorCode.ObjectNull:
                    f_Message = CommonMessageLiterals.ObjectNull;
                    f_ErrorCode = (int)PSTErrorCode.ObjectNull;
                    break;
            }
        }
    }
}
