// Stands in for Google.GData.Documents and Google.GData.Spreadsheets (Google's documents list feed): files answered by GDataStore.
namespace Google.GData.Documents
{
    using System.Collections.Generic;
    using Google.GData.Client;
    using Google.GData.Extensions;

    public class DocumentsService : Service
    {
        public DocumentsService(string p_strApplicationName) : base(p_strApplicationName)
        {
        }

        /// <summary>The whole documents list, or the one entry whose address carries "path=".</summary>
        public DocumentsFeed Query(DocumentsListQuery p_objQuery)
        {
            DocumentsFeed l_objFeed = new DocumentsFeed();
            string l_strPath = GDataStore.PathOf(p_objQuery.Uri.OriginalString);
            if (l_strPath == null)
            {
                l_objFeed.Entries.AddRange(GDataStore.ReadDocuments(m_strUserName, p_objQuery.ShowFolders));
            }
            else
            {
                l_objFeed.Entries.Add(GDataStore.ReadDocument(m_strUserName, l_strPath));
            }
            return l_objFeed;
        }
    }

    public class DocumentsListQuery : FeedQuery
    {
        public bool ShowFolders { get; set; }

        public DocumentsListQuery()
        {
        }

        public DocumentsListQuery(string p_strUri) : base(p_strUri)
        {
        }
    }

    public class DocumentsFeed : AtomFeed
    {
    }

    /// <summary>A folder or file of the store; its kind comes from the file's extension.</summary>
    public class DocumentEntry : AtomEntry
    {
        internal string m_strKind = string.Empty;

        public bool IsFolder { get; set; }
        public List<AtomLink> ParentFolders { get; } = new List<AtomLink>();
        public SimpleElement QuotaUsed { get; } = new SimpleElement();
        public bool IsDocument => m_strKind == ".doc" || m_strKind == ".docx" || m_strKind == ".txt";
        public bool IsSpreadsheet => m_strKind == ".xls";
        public bool IsPresentation => m_strKind == ".ppt";
        public bool IsPDF => m_strKind == ".pdf";
        // Google drawings and forms have no plain-file form in the store.
        public bool IsDrawing => false;
        public bool IsForm => false;
    }
}

namespace Google.GData.Spreadsheets
{
    using Google.GData.Client;

    public class SpreadsheetsService : Service
    {
        public SpreadsheetsService(string p_strApplicationName) : base(p_strApplicationName)
        {
        }
    }
}
