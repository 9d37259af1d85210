/*
 * Creates Printer writers for the writer framework and ignores the creation parameters, so each
 * writer starts without printer settings and gets them from AddItem. A failed construction is
 * logged and null is returned.
 */
using System;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;

namespace PrinterWriter
{
    class PrinterWriterFactory : IWriterFactory
    {
        #region Public methods

        public override IWriter CreateInstance(CreateWriterParams p_objCreateParam)
        {
            Printer objPrinter = null;
            try
            {
                objPrinter = new Printer();
            }
            catch (Exception e)
            {
                Printer.m_objLogFile.LogError("PrinterWriterFactory", "--CreateInstance--", e);
            }
            return objPrinter;
        }
        #endregion
    }
}
