// Stands in for Google's servers behind the GData feeds: the account's data is read from a local folder (setting "GoogleStorePath").
// Layout: <GoogleStorePath>\<user>\contacts.xml (<contacts><contact .../></contacts>), <user>\calendars\<calendar title>.xml
// (<calendar><event .../></calendar>), <user>\documents\ (plain files and subfolders); photos etc. are files named relative to <user>\.
namespace Google.GData.Client
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;
    using Google.Contacts;
    using Google.GData.Calendar;
    using Google.GData.Contacts;
    using Google.GData.Documents;
    using Google.GData.Extensions;

    internal static class GDataStore
    {
        internal const string DOCS_FEED = "https://docs.google.com/feeds/default/private/full";
        internal const string CALENDARS_FEED = "https://www.google.com/calendar/feeds/default/calendars/";
        private const string GD = "http://schemas.google.com/g/2005#";

        #region Store access
        internal static string UserFolder(string p_strUser)
        {
            string l_strRoot = System.Configuration.ConfigurationSettings.AppSettings["GoogleStorePath"];
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, l_strRoot, p_strUser);
        }

        /// <summary>The store file named by the "path=" part of an address, opened for reading.</summary>
        internal static Stream Open(string p_strUser, Uri p_objUri)
        {
            return File.OpenRead(Path.Combine(UserFolder(p_strUser), PathOf(p_objUri.OriginalString)));
        }

        internal static string PathOf(string p_strUrl)
        {
            int l_iIndex = p_strUrl.IndexOf("path=");
            if (l_iIndex < 0)
            {
                return null;
            }
            string l_strValue = p_strUrl.Substring(l_iIndex + 5);
            if (l_strValue.IndexOf('&') >= 0)
            {
                l_strValue = l_strValue.Substring(0, l_strValue.IndexOf('&'));
            }
            return Uri.UnescapeDataString(l_strValue);
        }

        private static XmlElement Load(string p_strFile)
        {
            XmlDocument l_objDoc = new XmlDocument();
            l_objDoc.Load(p_strFile);
            return l_objDoc.DocumentElement;
        }
        #endregion

        #region Contacts
        internal static List<Contact> ReadContacts(string p_strUser)
        {
            List<Contact> l_lstContacts = new List<Contact>();
            foreach (XmlElement l_objNode in Load(Path.Combine(UserFolder(p_strUser), "contacts.xml")).SelectNodes("contact"))
            {
                Contact l_objContact = new Contact();
                l_objContact.Id = "https://www.google.com/m8/feeds/contacts/" + p_strUser + "/base/" + (l_lstContacts.Count + 1);
                l_objContact.Title = l_objNode.GetAttribute("fullName");
                l_objContact.Content = l_objNode.GetAttribute("notes");
                l_objContact.Name = new Name
                {
                    FullName = l_objNode.GetAttribute("fullName"),
                    GivenName = l_objNode.GetAttribute("givenName"),
                    AdditionalName = l_objNode.GetAttribute("additionalName"),
                    FamilyName = l_objNode.GetAttribute("familyName"),
                    NamePrefix = l_objNode.GetAttribute("namePrefix"),
                    NameSuffix = l_objNode.GetAttribute("nameSuffix")
                };
                l_objContact.ContactEntry.Nickname = l_objNode.GetAttribute("nickname");
                l_objContact.ContactEntry.Birthday = l_objNode.GetAttribute("birthday");
                if (l_objNode.HasAttribute("photo"))
                {
                    l_objContact.PhotoEtag = l_objNode.GetAttribute("photo");
                    l_objContact.PhotoUri = new Uri("https://www.google.com/m8/feeds/photos/media/default?path=" + Uri.EscapeDataString(l_objContact.PhotoEtag));
                }
                foreach (XmlElement l_objChild in l_objNode.ChildNodes.OfType<XmlElement>())
                {
                    string l_strRel = l_objChild.GetAttribute("rel");
                    switch (l_objChild.Name)
                    {
                        case "email":
                            EMail l_objMail = new EMail { Address = l_objChild.GetAttribute("address") };
                            l_objContact.Emails.Add(l_objMail);
                            if (l_objChild.GetAttribute("primary") == "true")
                            {
                                l_objContact.PrimaryEmail = l_objMail;
                            }
                            break;
                        case "im":
                            l_objContact.IMs.Add(new IMAddress { Address = l_objChild.GetAttribute("address") });
                            break;
                        case "phone":
                            l_objContact.Phonenumbers.Add(new PhoneNumber { Rel = GD + l_strRel, Value = l_objChild.InnerText });
                            break;
                        case "organization":
                            l_objContact.Organizations.Add(new Organization { Name = l_objChild.GetAttribute("name"), Title = l_objChild.GetAttribute("title") });
                            break;
                        case "address":
                            l_objContact.PostalAddresses.Add(new StructuredPostalAddress
                            {
                                Rel = l_strRel,
                                Street = l_objChild.GetAttribute("street"),
                                City = l_objChild.GetAttribute("city"),
                                Region = l_objChild.GetAttribute("region"),
                                Postcode = l_objChild.GetAttribute("postcode"),
                                Country = l_objChild.GetAttribute("country"),
                                Pobox = l_objChild.GetAttribute("pobox")
                            });
                            break;
                        case "website":
                            l_objContact.ContactEntry.Websites.Add(new Website { Rel = l_strRel, Href = l_objChild.GetAttribute("href") });
                            break;
                        case "relation":
                            l_objContact.ContactEntry.Relations.Add(new Relation { Rel = l_strRel, Value = l_objChild.InnerText });
                            break;
                        case "event":
                            l_objContact.ContactEntry.Events.Add(new Event { Relation = l_strRel, When = new When { StartTime = ParseTime(l_objChild.GetAttribute("date")) } });
                            break;
                    }
                }
                l_lstContacts.Add(l_objContact);
            }
            return l_lstContacts;
        }
        #endregion

        #region Calendars
        internal static List<AtomEntry> ReadCalendars(string p_strUser)
        {
            List<AtomEntry> l_lstCalendars = new List<AtomEntry>();
            string[] l_arrFiles = Directory.GetFiles(Path.Combine(UserFolder(p_strUser), "calendars"), "*.xml");
            Array.Sort(l_arrFiles, StringComparer.Ordinal);
            foreach (string l_strFile in l_arrFiles)
            {
                CalendarEntry l_objCalendar = new CalendarEntry();
                l_objCalendar.Title.Text = Path.GetFileNameWithoutExtension(l_strFile);
                l_objCalendar.Id.Uri = new AtomUri(CALENDARS_FEED + Uri.EscapeDataString(l_objCalendar.Title.Text));
                l_lstCalendars.Add(l_objCalendar);
            }
            return l_lstCalendars;
        }

        internal static List<AtomEntry> ReadEvents(string p_strUser, string p_strCalendar)
        {
            List<AtomEntry> l_lstEvents = new List<AtomEntry>();
            foreach (XmlElement l_objNode in Load(Path.Combine(UserFolder(p_strUser), "calendars", p_strCalendar + ".xml")).SelectNodes("event"))
            {
                EventEntry l_objEvent = new EventEntry();
                l_objEvent.Title.Text = l_objNode.GetAttribute("title");
                l_objEvent.Content.Content = l_objNode.GetAttribute("description");
                l_objEvent.EventVisibility.Value = GD + "event." + (l_objNode.HasAttribute("visibility") ? l_objNode.GetAttribute("visibility") : "default");
                if (l_objNode.HasAttribute("start"))
                {
                    l_objEvent.Times.Add(new When
                    {
                        StartTime = ParseTime(l_objNode.GetAttribute("start")),
                        EndTime = ParseTime(l_objNode.GetAttribute("end")),
                        AllDay = !l_objNode.GetAttribute("start").Contains("T")
                    });
                }
                if (l_objNode.HasAttribute("location"))
                {
                    l_objEvent.Locations.Add(new Where { ValueString = l_objNode.GetAttribute("location") });
                }
                foreach (XmlElement l_objChild in l_objNode.ChildNodes.OfType<XmlElement>())
                {
                    switch (l_objChild.Name)
                    {
                        case "reminder":
                            l_objEvent.Reminders.Add(new Reminder
                            {
                                Method = (Reminder.ReminderMethod)Enum.Parse(typeof(Reminder.ReminderMethod), l_objChild.GetAttribute("method")),
                                Minutes = Number(l_objChild, "minutes"),
                                Hours = Number(l_objChild, "hours"),
                                Days = Number(l_objChild, "days")
                            });
                            break;
                        case "who":
                            l_objEvent.Participants.Add(new Who { Rel = GD + "event." + l_objChild.GetAttribute("rel"), Email = l_objChild.GetAttribute("email") });
                            break;
                        case "recurrence":
                            // iCalendar lines of the recurrence, one per line in the file, handed on with CRLF ends.
                            string l_strText = "";
                            foreach (string l_strLine in l_objChild.InnerText.Split('\n'))
                            {
                                if (l_strLine.Trim().Length > 0)
                                {
                                    l_strText += l_strLine.Trim() + "\r\n";
                                }
                            }
                            l_objEvent.Recurrence = new Recurrence { Value = l_strText };
                            break;
                    }
                }
                l_lstEvents.Add(l_objEvent);
            }
            return l_lstEvents;
        }

        private static int Number(XmlElement p_objNode, string p_strName)
        {
            return p_objNode.HasAttribute(p_strName) ? int.Parse(p_objNode.GetAttribute(p_strName), CultureInfo.InvariantCulture) : 0;
        }

        private static DateTime ParseTime(string p_strValue)
        {
            return DateTime.Parse(p_strValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        }
        #endregion

        #region Documents
        /// <summary>Every folder and file under &lt;user&gt;\documents, as entries.</summary>
        internal static List<AtomEntry> ReadDocuments(string p_strUser, bool p_bShowFolders)
        {
            List<AtomEntry> l_lstEntries = new List<AtomEntry>();
            string l_strFolder = UserFolder(p_strUser);
            string[] l_arrPaths = Directory.GetFileSystemEntries(Path.Combine(l_strFolder, "documents"), "*", SearchOption.AllDirectories);
            Array.Sort(l_arrPaths, StringComparer.Ordinal);
            foreach (string l_strPath in l_arrPaths)
            {
                if (p_bShowFolders || !Directory.Exists(l_strPath))
                {
                    l_lstEntries.Add(ReadDocument(p_strUser, l_strPath.Substring(l_strFolder.Length + 1).Replace('\\', '/')));
                }
            }
            return l_lstEntries;
        }

        /// <summary>The entry of one folder or file, p_strPath relative to the user's folder ("documents/...").</summary>
        internal static DocumentEntry ReadDocument(string p_strUser, string p_strPath)
        {
            string l_strFull = Path.Combine(UserFolder(p_strUser), p_strPath);
            DocumentEntry l_objEntry = new DocumentEntry();
            l_objEntry.Title.Text = Path.GetFileName(l_strFull);
            l_objEntry.SelfUri = new AtomUri(DOCS_FEED + "?path=" + Uri.EscapeDataString(p_strPath));
            l_objEntry.EditUri = l_objEntry.SelfUri;
            l_objEntry.Id.Uri = l_objEntry.SelfUri;
            l_objEntry.IsFolder = Directory.Exists(l_strFull);
            l_objEntry.Updated = File.GetLastWriteTime(l_strFull);
            if (!l_objEntry.IsFolder)
            {
                l_objEntry.Content.Src = new AtomUri("https://docs.google.com/feeds/download/Export?path=" + Uri.EscapeDataString(p_strPath));
                l_objEntry.QuotaUsed.FloatValue = new FileInfo(l_strFull).Length;
                l_objEntry.m_strKind = Path.GetExtension(l_strFull).ToLowerInvariant();
            }
            string l_strParent = p_strPath.Substring(0, p_strPath.LastIndexOf('/'));
            if (l_strParent != "documents")
            {
                AtomLink l_objParent = new AtomLink();
                l_objParent.Title = l_strParent.Substring(l_strParent.LastIndexOf('/') + 1);
                l_objParent.HRef = new AtomUri(DOCS_FEED + "?path=" + Uri.EscapeDataString(l_strParent));
                l_objEntry.ParentFolders.Add(l_objParent);
            }
            return l_objEntry;
        }
        #endregion
    }
}
