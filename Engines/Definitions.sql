-- The definitions database. The build runs this script with sqlite3 into Definitions.dat (an SQLite
-- file that the Jet stand-in opens); the install encrypts it in place.
-- Paths may start with %windir%, %ProgramFiles%, %CommonProgramFiles%, %SystemDrive% or %TEMP%, the
-- Windows folders the scan engine takes from FSHelper; '\' separates folders.
-- Hive is a Microsoft.Win32.RegistryHive name. A registry action without keys means the whole key;
-- a file system action without file entries means the whole folder.

CREATE TABLE [Info] ([Version] TEXT NOT NULL, [ReleaseDate] DATETIME NOT NULL);
CREATE TABLE [Category] ([Id] INTEGER PRIMARY KEY, [Name] TEXT NOT NULL);
CREATE TABLE [Definition] ([Id] INTEGER PRIMARY KEY, [Name] TEXT NOT NULL, [CategoryId] INTEGER NOT NULL REFERENCES [Category]);
CREATE TABLE [ProcessAction] ([DefinitionId] INTEGER NOT NULL REFERENCES [Definition], [ExecutionSequence] INTEGER NOT NULL,
	[FileLocation] TEXT NOT NULL, [Name] TEXT NOT NULL, [IsKnown] BIT NOT NULL DEFAULT 0, [IsService] BIT NOT NULL DEFAULT 0);
CREATE TABLE [RegistryAction] ([Id] INTEGER PRIMARY KEY, [DefinitionId] INTEGER NOT NULL REFERENCES [Definition], [ExecutionSequence] INTEGER NOT NULL,
	[Hive] TEXT NOT NULL, [Path] TEXT NOT NULL, [DeleteAll] BIT NOT NULL DEFAULT 0);
CREATE TABLE [RegistryKey] ([RegistryActionId] INTEGER NOT NULL REFERENCES [RegistryAction], [Key] TEXT NOT NULL, [Value] TEXT);
CREATE TABLE [FileSystemAction] ([Id] INTEGER PRIMARY KEY, [DefinitionId] INTEGER NOT NULL REFERENCES [Definition], [ExecutionSequence] INTEGER NOT NULL,
	[Path] TEXT NOT NULL, [DeleteAll] BIT NOT NULL DEFAULT 0);
CREATE TABLE [FileEntry] ([FileSystemActionId] INTEGER NOT NULL REFERENCES [FileSystemAction], [Name] TEXT NOT NULL, [ComUnregister] BIT NOT NULL DEFAULT 0);
CREATE TABLE [CustomAction] ([DefinitionId] INTEGER NOT NULL REFERENCES [Definition], [ExecutionSequence] INTEGER NOT NULL,
	[TypeName] TEXT NOT NULL, [AssemblyFile] TEXT NOT NULL);

INSERT INTO [Info] VALUES ('1.0.0.1', '2026-12-01 00:00:00');

INSERT INTO [Category] VALUES (1, 'Adware');
INSERT INTO [Category] VALUES (2, 'Browser Hijacker');
INSERT INTO [Category] VALUES (3, 'Spyware');
INSERT INTO [Category] VALUES (4, 'Trojan');
INSERT INTO [Category] VALUES (5, 'Dialer');
INSERT INTO [Category] VALUES (6, 'Toolbar');

-- One definition for each custom action of LorroMex.PelveLix.Client.CustomActions.dll (bin/CustomActions).
INSERT INTO [Definition] VALUES (1, 'Aurora', 1);
INSERT INTO [Definition] VALUES (2, 'BeginToSearch', 6);
INSERT INTO [Definition] VALUES (3, 'CommonName', 6);
INSERT INTO [Definition] VALUES (4, 'CrimeCatcher', 1);
INSERT INTO [Definition] VALUES (5, 'DesktopHijacker', 2);
INSERT INTO [Definition] VALUES (6, 'DesktopTraffic', 1);
INSERT INTO [Definition] VALUES (7, 'ExactDownloader', 1);
INSERT INTO [Definition] VALUES (8, 'Grokster', 1);
INSERT INTO [Definition] VALUES (9, 'HotBar', 1);
INSERT INTO [Definition] VALUES (10, 'IBISToolbar', 6);
INSERT INTO [Definition] VALUES (11, 'IEPlugin', 2);
INSERT INTO [Definition] VALUES (12, 'ISTBar', 6);
INSERT INTO [Definition] VALUES (13, 'LookToMe', 1);
INSERT INTO [Definition] VALUES (14, 'MediaMotor', 4);
INSERT INTO [Definition] VALUES (15, 'OneEightZeroSearchAssistant', 1);
INSERT INTO [Definition] VALUES (16, 'OneEightZeroSolutions', 1);
INSERT INTO [Definition] VALUES (17, 'RBot', 4);
INSERT INTO [Definition] VALUES (18, 'ShopAtHomeSelect', 2);
INSERT INTO [Definition] VALUES (19, 'SurfSideKick', 1);
INSERT INTO [Definition] VALUES (20, 'TargetSaver', 1);
INSERT INTO [Definition] VALUES (21, 'TrojanSvcHost', 4);
INSERT INTO [Definition] VALUES (22, 'WebRebates', 6);
INSERT INTO [Definition] VALUES (23, 'WhenUSearch', 1);
INSERT INTO [Definition] VALUES (24, 'WildMedia', 1);
INSERT INTO [Definition] VALUES (25, 'eSyndicate', 1);
INSERT INTO [CustomAction] SELECT [Id], 1, 'LorroMex.PelveLix.Client.CustomActions.' || [Name], 'LorroMex.PelveLix.Client.CustomActions.dll' FROM [Definition];

-- Made-up spyware found by their processes, registry keys, folders and files.
INSERT INTO [Definition] VALUES (101, 'KeyLogPro', 3);
INSERT INTO [ProcessAction] VALUES (101, 1, '%windir%\explorer.exe', 'explorer.exe', 1, 0);
INSERT INTO [ProcessAction] VALUES (101, 2, '%windir%\system32\klpro.exe', 'klpro.exe', 0, 0);
INSERT INTO [RegistryAction] VALUES (1, 101, 3, 'LocalMachine', 'SOFTWARE\Microsoft\Windows\CurrentVersion\Run', 0);
INSERT INTO [RegistryKey] VALUES (1, 'KeyLogPro', 'klpro.exe');
INSERT INTO [FileSystemAction] VALUES (1, 101, 4, '%windir%\system32', 0);
INSERT INTO [FileEntry] VALUES (1, 'klpro.exe', 0);
INSERT INTO [FileEntry] VALUES (1, 'klhook.dll', 1);

INSERT INTO [Definition] VALUES (102, 'SearchPal', 2);
INSERT INTO [RegistryAction] VALUES (2, 102, 1, 'CurrentUser', 'Software\SearchPal', 1);
INSERT INTO [RegistryAction] VALUES (3, 102, 2, 'CurrentUser', 'Software\Microsoft\Internet Explorer\Main', 0);
INSERT INTO [RegistryKey] VALUES (3, 'Start Page', 'searchpal');
INSERT INTO [FileSystemAction] VALUES (2, 102, 3, '%ProgramFiles%\SearchPal', 1);

INSERT INTO [Definition] VALUES (103, 'AdPopper', 1);
INSERT INTO [ProcessAction] VALUES (103, 1, '%CommonProgramFiles%\AdPopper\adpop.exe', 'adpop.exe', 0, 0);
INSERT INTO [FileSystemAction] VALUES (3, 103, 2, '%CommonProgramFiles%\AdPopper', 1);
INSERT INTO [FileSystemAction] VALUES (4, 103, 3, '%windir%', 0);
INSERT INTO [FileEntry] VALUES (4, 'adpopper.exe', 0);

INSERT INTO [Definition] VALUES (104, 'DialUp Express', 5);
INSERT INTO [RegistryAction] VALUES (4, 104, 1, 'LocalMachine', 'SOFTWARE\DialUp Express', 1);
INSERT INTO [FileSystemAction] VALUES (5, 104, 2, '%windir%\system32', 0);
INSERT INTO [FileEntry] VALUES (5, 'dialexp.exe', 0);
