using System;
using System.IO;
using MailBackup.Common;
using MailBackup.Model;
using Xunit;

namespace MailBackup.Tests
{
    /// <summary>
    /// A Google backup through ReadingManager, called as Manager does, against the sample store (tests/data/google, copied by
    /// the build to GoogleStore beside the exe, where the setting GoogleStorePath points)
    /// </summary>
    public class GoogleBackupTests
    {
        [Fact]
        public void GoogleBackupWritesContactsAsVcfAndCalendarsAsIcs()
        {
            string l_strDest = Path.Combine(Path.GetTempPath(), "GoogleBackupTests" + Guid.NewGuid().ToString("N"));
            ViewDTO l_objViewDTO = new ViewDTO();
            l_objViewDTO.m_ObjCurrentRecord = new History();
            l_objViewDTO.m_ObjSysFrmLoginInfoDTO.m_strUserName = "testuser@gmail.com";
            try
            {
                ReadingManager l_objReader = new ReadingManager(l_objViewDTO);
                l_objReader.CreateICSFile("testuser@gmail.com", "secret", l_strDest, false);
                l_objReader.CreateVCard("testuser@gmail.com", "secret", l_strDest, false);

                Assert.Contains("FN;ENCODING=QUOTED-PRINTABLE:Alice Martin", File.ReadAllText(Path.Combine(l_strDest, "Contacts", "alice@example.com.vcf")));
                Assert.Equal(3, Directory.GetFiles(Path.Combine(l_strDest, "Contacts"), "*.vcf").Length);
                Assert.Contains("SUMMARY:Project kickoff", File.ReadAllText(Path.Combine(l_strDest, "Calendars", "Work.ics")));
                Assert.Contains("SUMMARY:Dentist", File.ReadAllText(Path.Combine(l_strDest, "Calendars", "Family.ics")));
            }
            finally
            {
                if (Directory.Exists(l_strDest))
                {
                    Directory.Delete(l_strDest, true);
                }
            }
        }
    }
}
