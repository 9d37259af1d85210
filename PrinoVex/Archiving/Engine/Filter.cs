using System;
using System.Collections.Generic;

namespace PrinoVex.Archiving.Engine
{
    /// <summary>
    /// List of logical operators to be used in the query
    /// </summary>
    public enum Logical_Operator { AND, OR }

    /// <summary>
    /// Structure that defines the field-operator-value expression, Field Name Mandatory
    /// Default operator EQUALTO
    /// </summary>
	public struct Filter
	{
		/// <summary>
		/// Field Name
		/// </summary>
		public string		FieldName;
		/// <summary>
		/// Operator
		/// </summary>
		public Operator		Operator;
		/// <summary>
		/// Value To Check
		/// </summary>
		public object		Value;

        /// <summary>
        /// Constructor without enum value for openum/operator type
        /// </summary>
        /// <param name="p_FieldName">Field Name</param>
        /// <param name="p_Value">Value To Check</param>
        public Filter(string p_FieldName, object p_Value)
        {
            // A struct constructor must assign every field before it returns, so both overloads
            // set all three.
            FieldName = p_FieldName;
            Value = p_Value;
            // Qualified with the namespace so it names the enum type, not the field of the same
            // name. EQUALTO is the first member, value 0, so default(Filter) gets it too;
            // reordering the enum would change that default.
            Operator = PrinoVex.Archiving.Engine.Operator.EQUALTO;
        }
		/// <summary>
		/// Constructor with filter name and optype
		/// </summary>
		/// <param name="p_FieldName">Field Name</param>
		/// <param name="p_Operator">Operator</param>
		/// <param name="p_Value">Value</param>
		public Filter(string p_FieldName, Operator p_Operator, object p_Value) {
			// No argument is checked; a null field name or value is stored as given.
			FieldName = p_FieldName;
			Operator = p_Operator;
			Value = p_Value;
		}
	}

    /// <summary>
    /// Enum of list of operators to be used
    /// </summary>
    public enum Operator
    {
        /// <summary>
        /// =
        /// </summary>
        [System.ComponentModel.Description("=")]
        EQUALTO,
        /// <summary>
        /// LIKE
        /// </summary>		

        [System.ComponentModel.Description("LIKE")]
        LIKE,

        /// <summary>
        /// >
        /// </summary>		
        [System.ComponentModel.Description(">")]
        GREATERTHAN,

        /// <summary>
        /// <
        /// </summary>		
        [System.ComponentModel.Description("<")]
        LESSTHAN,

        /// <summary>
        /// <>
        /// </summary>		
        [System.ComponentModel.Description("<>")]
        NOTEQUALTO,
        /// <summary>
        /// >=
        /// </summary>
        [System.ComponentModel.Description(">=")]
        GREATERTHANEQUALTO,
        /// <summary>
        /// <=
        /// </summary>		
        [System.ComponentModel.Description("<=")]
        LESSTHANEQUALTO,
    }

    /// <summary>
    /// Enum values for addition of place holder characters, used with Like Operator
    /// </summary>
    public enum Like_Placeholder
    {
		/// <summary>
		/// No Char added
		/// </summary>
		NONE,
		/// <summary>
		/// Char added at Start
		/// </summary>
		START,
		/// <summary>
		/// Char added at End
		/// </summary>
		END,
		/// <summary>
		/// Char added at both ends
		/// </summary>
		BOTH
    }
}
