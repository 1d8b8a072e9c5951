using LorroMex.PelveLix.Client.Common;

namespace LorroMex.PelveLix.Client.CustomActions
{
    /// <summary>
    /// Searches the Program Files folders whose names match no entry in IgnorePaths, for any file
    /// type.
    /// </summary>
    public abstract class ProgramFilesRandomFolder : RandomFolderFileHashAction
    {
        protected override string[] SearchPaths
        {
            get
            {
                return new string[]{FSHelper.ProgramFiles};
            }
        }

        protected override string[] IgnorePaths
        {
            get
            {
                // Folder names skipped during the search. They are matched against plain subfolder
                // names, not full paths.
                return new string[]{
                    "Adobe",
                    "Chilkat Software, Inc",
                    "Common Files",
                    "ComPlus Applications",
                    "DU Meter",
                    "GetRight",
                    "golinkup",
                    "Google",
                    "HTML Help Workshop",
                    "Internet Explorer",
                    "Lavasoft",
                    "Microsoft ACT",
                    "Microsoft ActiveSync",
                    "Microsoft AntiSpyware",
                    "Microsoft Enterprise Library June 2005",
                    "Microsoft FrontPage",
                    "Microsoft Help 2.0 SDK",
                    "Microsoft Office",
                    "Microsoft SQL Server",
                    "Microsoft Visual Studio",
                    "Microsoft Visual Studio .NET 2003",
                    "Microsoft Visual Studio .NET 2003 Bootstrapper Plug-in",
                    "Microsoft.NET",
                    "MSN Messenger",
                    "NetMeeting",
                    "Outlook Express",
                    "PADGen",
                    "SAV",
                    "Skilled Software",
                    "Spybot - Search & Destroy",
                    "Spyware Doctor",
                    "SpywareKill",
                    "Sunbelt Software",
                    "Symantec",
                    "Viewpoint",
                    "Web Publish",
                    "Webroot",
                    "Windows Media Player",
                    "Windows NT",
                    "WindowsUpdate"
                };
            }
        }
        
        protected override string[] Filters
        {
            get
            {
                // Under "*.*" the ".exe" test is never true, so matches are reported as files only
                // and no registry entries are looked up.
                return new string[]{"*.*"};
            }
        }
    }
}
