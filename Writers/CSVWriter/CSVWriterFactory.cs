/*
 * Builds a CSV writer from a set of writer parameters. Any exception thrown by the CSVWriter
 * constructor is logged and turned into a null result, so it never reaches the caller.
 */
using System;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Logger;

namespace CSVWriter
{
    /// <summary>
    /// Defines the <see cref="CSVWriterFactory" />
    /// </summary>
    public class CSVWriterFactory : IWriterFactory
    {
        /// <summary>
        /// Defines the m_objLogFile
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("CSV_Writer_Factory");

        /// <summary>
        /// The CreateInstance
        /// </summary>
        /// <param name="p_objCreateParam">The p_objCreateParam<see cref="CreateWriterParams"/></param>
        /// <returns>The <see cref="IWriter"/></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            // Stays null unless the constructor finishes, so callers must check the returned
            // writer for null.
            CSVWriter objWriter = null;
            try
            {
                objWriter = new CSVWriter(p_objCreateParam);
            }
            catch (Exception ex)
            {
                // Concatenating the exception writes its full ToString text, stack trace included,
                // under the factory's source name.
                m_objLogFile.LogError("CSV_Writer_Factory", "CreateInstance", "Exception : " + ex);
            }
            finally
            {
                p_objCreateParam = null;
            }
            return objWriter;
        }
    }
}
