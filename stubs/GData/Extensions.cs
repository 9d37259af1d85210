// Stands in for Google.GData.Extensions (gd: elements of Google's GData feeds): the values ReadingManager reads.
namespace Google.GData.Extensions
{
    using System;

    public class SimpleElement
    {
        public string Value { get; set; }
        public float FloatValue { get; set; }
    }

    public class Name
    {
        public string FullName { get; set; }
        public string GivenName { get; set; }
        public string AdditionalName { get; set; }
        public string FamilyName { get; set; }
        public string NamePrefix { get; set; }
        public string NameSuffix { get; set; }
    }

    public class EMail
    {
        public string Address { get; set; }
    }

    public class IMAddress
    {
        public string Address { get; set; }
    }

    public class Organization
    {
        public string Name { get; set; }
        public string Title { get; set; }
    }

    public class PhoneNumber
    {
        public string Rel { get; set; }
        public string Value { get; set; }

        public bool IsType(string p_strRel)
        {
            return Rel == p_strRel;
        }
    }

    public class StructuredPostalAddress
    {
        public string Rel { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Postcode { get; set; }
        public string Country { get; set; }
        public string Pobox { get; set; }
    }

    public class When
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool AllDay { get; set; }
    }

    public class Where
    {
        public string ValueString { get; set; }
    }

    public class Who
    {
        public string Rel { get; set; }
        public string Email { get; set; }
    }

    public class Reminder
    {
        public enum ReminderMethod { alert, email, sms }

        public ReminderMethod Method { get; set; }
        public int Minutes { get; set; }
        public int Hours { get; set; }
        public int Days { get; set; }
    }

    public class Recurrence
    {
        public string Value { get; set; }
    }
}
