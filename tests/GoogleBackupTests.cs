using System;
using System.Configuration;
using System.IO;
using MailBackup.Common;
using MailBackup.Model;
using Xunit;

namespace MailBackup.Tests
{
    /// <summary>
    /// A Google backup through ReadingManager (as Manager runs it) against the sample store of tests/data/google
    /// </summary>
    public class GoogleBackupTests
    {
        [Fact]
        public void GoogleBackupWritesContactsAndCalendars()
        {
            string l_strDest = Path.Combine(Path.GetTempPath(), "GoogleBackupTest" + Guid.NewGuid().ToString("N"));
            ViewDTO l_objDto = new ViewDTO();
            l_objDto.m_ObjCurrentRecord = new History();
            l_objDto.m_ObjSysFrmLoginInfoDTO.m_strUserName = "testuser@gmail.com";
            l_objDto.m_ObjSysFrmLoginInfoDTO.m_strPassword = "secret";
            log4net.Config.BasicConfigurator.Configure();
            Directory.CreateDirectory(l_strDest);
            ReadingManager l_objReader = new ReadingManager(l_objDto);
            Console.WriteLine(ConfigurationManager.AppSettings["GoogleStorePath"] + " " + AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            l_objReader.CreateVCard("testuser@gmail.com", "secret", l_strDest, false);
            l_objReader.CreateICSFile("testuser@gmail.com", "secret", l_strDest, false);
            l_objReader.DownloadDocs(l_strDest);
            foreach (string f in Directory.GetFiles(l_strDest, "*", SearchOption.AllDirectories)) { Console.WriteLine("=== " + f); Console.WriteLine(File.ReadAllText(f).Substring(0, Math.Min(1500, File.ReadAllText(f).Length))); }
        }
    }
}
