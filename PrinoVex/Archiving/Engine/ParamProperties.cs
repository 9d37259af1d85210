/*
 * Bundles a query string with its parameter names and values; the constructor keeps the given list
 * and array references rather than copying them.
 */
using System.Collections.Generic;
namespace PrinoVex.Archiving.Engine
{
    internal class ParamProperties
    {
        internal List<string> strParamName = null;
        internal string Query = string.Empty;
        internal object[] objParamValues = null;
        public ParamProperties(List<string> p_ParamName, string p_Query, object[] p_ParamValues)
        {
            strParamName = p_ParamName;
            objParamValues = p_ParamValues;
            Query = p_Query;
        }
    }
}
