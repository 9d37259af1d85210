using System;

namespace TORTEZA.SysMessagingItems
{
    [Serializable]
    public class Attachment : GenericEntity, IDisposable
    {
        public bool AttachmentContactPhoto, Hidden, IsEmbeded, IsOLEObject;
        public int Position;
        public long FileSize;
        public DateTime CreationTime;
        public string Attachment_Path, ContentID, DisplayName, Extension, FileName, FileNameLong;
        public byte[] AsArray;
        public GenericMessageItem EmbeddedMessage;

        public void Dispose()
        {
            if (EmbeddedMessage != null)
                EmbeddedMessage.Dispose();
            AsArray = null;
            EmbeddedMessage = null;
        }
    }
}
