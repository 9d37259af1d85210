// Stands in for Google.Contacts and Google.GData.Contacts (Google's contacts feed): contacts answered by GDataStore.
namespace Google.Contacts
{
    using System;
    using System.Collections.Generic;
    using Google.GData.Client;
    using Google.GData.Contacts;
    using Google.GData.Extensions;

    public class Contact
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public Name Name { get; set; }
        public EMail PrimaryEmail { get; set; }
        public List<EMail> Emails { get; } = new List<EMail>();
        public List<IMAddress> IMs { get; } = new List<IMAddress>();
        public List<PhoneNumber> Phonenumbers { get; } = new List<PhoneNumber>();
        public List<Organization> Organizations { get; } = new List<Organization>();
        public List<StructuredPostalAddress> PostalAddresses { get; } = new List<StructuredPostalAddress>();
        public ContactEntry ContactEntry { get; } = new ContactEntry();
        public string PhotoEtag { get; set; }
        public Uri PhotoUri { get; set; }
    }

    public class ContactsRequest
    {
        private string m_strUserName;

        public ContactsRequest(RequestSettings p_objSettings)
        {
            m_strUserName = p_objSettings.m_strUserName;
        }

        public Feed<Contact> GetContacts()
        {
            return new Feed<Contact>(GDataStore.ReadContacts(m_strUserName));
        }

        public Feed<T> Get<T>(ContactsQuery p_objQuery) where T : Contact
        {
            return new Feed<T>(GDataStore.ReadContacts(m_strUserName).ConvertAll(l_objContact => (T)l_objContact));
        }
    }
}

namespace Google.GData.Contacts
{
    using System.Collections.Generic;
    using Google.GData.Client;
    using Google.GData.Extensions;

    public class ContactsService : Service
    {
        public ContactsService(string p_strApplicationName) : base(p_strApplicationName)
        {
        }
    }

    public class ContactsQuery : FeedQuery
    {
        public ContactsQuery(string p_strUri) : base(p_strUri)
        {
        }
    }

    public class ContactEntry
    {
        public string Nickname { get; set; }
        public string Birthday { get; set; }
        public List<Event> Events { get; } = new List<Event>();
        public List<Website> Websites { get; } = new List<Website>();
        public List<Relation> Relations { get; } = new List<Relation>();
    }

    public class Event
    {
        public string Relation { get; set; }
        public When When { get; set; }
    }

    public class Relation
    {
        public string Rel { get; set; }
        public string Value { get; set; }
    }

    public class Website
    {
        public string Rel { get; set; }
        public string Href { get; set; }
    }
}
