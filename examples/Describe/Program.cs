using System;
using System.IO;
using ALBELOR.Updater;

// prints path relative to the folder, length, UTC last write time and MD5 hash of each file under it
var folder = args[0];
// AllDirectories walks subfolders too, so printed paths may contain separators.
foreach (var path in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories))
{
    var file = FileDescriptor.FromPath(path).WithBase(folder);
    Console.WriteLine($"{file.Path} {file.Length} {file.LastWriteTime:o} {file.MD5Hash}");
}
