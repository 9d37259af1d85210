using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("MailBackup.Tests")]
