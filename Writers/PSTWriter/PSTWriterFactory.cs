/*
 * Builds a RedemptionWriter from the mode, path and size limit in the create parameters; any
 * exception from construction is logged, and the factory returns null instead of throwing.
 */
using TORTEZA.Writer;
using System;
using Logger;
namespace PSTWriter
{
    public class PSTWriterFactory : IWriterFactory
    {
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("PSTWriter");
        private const string CLASS_NAME = "PSTWriterFactory";

        public override IWriter CreateInstance(TORTEZA.Writer.SysWriterCommon.CreateWriterParams p_objCreateParam)
        {
            string strFunctionName = "CreateInstance";
            PSTWriter objWriter = null;
            try
            {
                objWriter = new RedemptionWriter(p_objCreateParam.objMode,
                    p_objCreateParam.p_strPath, p_objCreateParam.SizeLimit);
            }
            catch (Exception exc)
            {
                m_objLogFile.LogError(CLASS_NAME, strFunctionName, " Exception :" + exc);
            }
            finally
            {
                // Only clears the local parameter copy; the caller's reference is unaffected.
                p_objCreateParam = null;
            }
            return objWriter;
        }
    }
}
