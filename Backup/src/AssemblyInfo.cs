using System.Runtime.CompilerServices;

// B2Net.exe calls BackupJobRunner.getSourceTransNew for the paths it hands to the rsync tools.
[assembly: InternalsVisibleTo("B2Net")]
