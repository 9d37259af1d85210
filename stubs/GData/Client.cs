// Stands in for Google.GData.Client (Google's GData .NET client): sign-in, queries, feeds and Atom entries, answered by GDataStore.
namespace Google.GData.Client
{
    using System;
    using System.Collections.Generic;
    using System.IO;

    /// <summary>Base of the feed services: the sign-in only keeps the user, whose store folder answers the queries.</summary>
    public class Service
    {
        protected string m_strUserName;

        public Service(string p_strApplicationName)
        {
        }

        public void setUserCredentials(string p_strUserName, string p_strPassword)
        {
            m_strUserName = p_strUserName;
        }

        /// <summary>Downloads the file an address names (document export, contact photo).</summary>
        public Stream Query(Uri p_objUri)
        {
            return GDataStore.Open(m_strUserName, p_objUri);
        }
    }

    public class RequestSettings
    {
        internal string m_strUserName;

        public RequestSettings(string p_strApplicationName, string p_strUserName, string p_strPassword)
        {
            m_strUserName = p_strUserName;
        }
    }

    public class FeedQuery
    {
        public Uri Uri { get; set; }
        public string BaseAddress { get; set; }

        public FeedQuery()
        {
        }

        public FeedQuery(string p_strUri)
        {
            Uri = new Uri(p_strUri);
        }
    }

    public class AtomFeed
    {
        public List<AtomEntry> Entries { get; } = new List<AtomEntry>();

        /// <summary>The store answers each feed in one chunk.</summary>
        public string NextChunk { get; }
    }

    public class Feed<T>
    {
        public IEnumerable<T> Entries { get; }
        public AtomFeed AtomFeed { get; } = new AtomFeed();

        internal Feed(IEnumerable<T> p_objEntries)
        {
            Entries = p_objEntries;
        }
    }

    public class AtomEntry
    {
        public AtomId Id { get; } = new AtomId();
        public AtomTextConstruct Title { get; } = new AtomTextConstruct();
        public AtomContent Content { get; } = new AtomContent();
        public AtomUri SelfUri { get; set; }
        public AtomUri EditUri { get; set; }
        public DateTime Updated { get; set; }
    }

    public class AtomUri
    {
        public string Content { get; }

        public AtomUri(string p_strContent)
        {
            Content = p_strContent;
        }

        public override string ToString()
        {
            return Content;
        }
    }

    public class AtomId
    {
        public AtomUri Uri { get; set; }
        public string AbsoluteUri => Uri.Content;
    }

    public class AtomLink
    {
        public string Title { get; set; }
        public AtomUri HRef { get; set; }
        public string AbsoluteUri => HRef.Content;
    }

    public class AtomTextConstruct
    {
        public string Text { get; set; }
    }

    public class AtomContent
    {
        public string Content { get; set; }
        public AtomUri Src { get; set; }
    }
}
