using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace ALBELOR.Updater;

public record FileDescriptor
{
    // maps from file path to file descriptor
    private static readonly Dictionary<string, FileDescriptor> DescriptorCache = new ();
        
    /// <summary>
    /// Forces a fresh hash on the next lookup; descriptors returned earlier keep their values.
    /// </summary>
    public static void ClearCache()
    {
        lock (DescriptorCache)
        {
            DescriptorCache.Clear();
        }
    }
        
    public string Path;

    public string MD5Hash;

    public long Length;

    public DateTime LastWriteTime;

    public string Url;
        
    /// <summary>
    /// returns the cached FileDescriptor for the path, creating it if needed
    /// hash is only computed when `length` and `lastWriteTimeUtc` differ from cached values
    /// </summary>
    public static FileDescriptor FromPath (string path)
    {
        // The lock is held while hashing, so lookups of any path wait for a running hash.
        lock (DescriptorCache)
        {
            // read file state from disk
            var info = new FileInfo(path);

            if (!DescriptorCache.TryGetValue(path, out var file))
            {
                // create new instance
                file = new FileDescriptor
                {
                    Path = path
                };
                    
                Trace.WriteLine($"add {path} #{info.Length} @{info.LastWriteTimeUtc} to file descriptor cache");
                DescriptorCache.Add(path, file);
            }

            // A new entry holds zero length and a default time, so a non-empty file is hashed on
            // its first lookup.
            if (file.Length != info.Length || file.LastWriteTime != info.LastWriteTimeUtc)
            {
                // compute hash
                Trace.Write("hash " + path);
                var now = DateTime.UtcNow;
                file.MD5Hash = MD5Tools.GetMD5Hash(path);
                var time = DateTime.UtcNow - now;
                Trace.WriteLine($" in {time.TotalMilliseconds} ms");
                    
                // update file state once hashed, so a failed hash is tried again
                file.Length = info.Length;
                file.LastWriteTime = info.LastWriteTimeUtc;
            }

            return file;
        }
    }

    /// <summary>
    /// creates a new file descriptor with path adjusted to be relative to the specified base directory
    /// </summary>
    public FileDescriptor WithBase (string baseDir)
    {
        // The trailing separator stops base "/srv" from matching "/srv2/x.bin".
        if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            baseDir += System.IO.Path.DirectorySeparatorChar;
            
        if (!Path.StartsWith(baseDir))
            throw new Exception($"path {Path} outside of basedir {baseDir}");

        // Copies the record, so the cached instance keeps its full path. With '/' as separator,
        // base "/srv" and path "/srv/a/x.bin" give "a/x.bin".
        return this with { Path = Path.Substring(baseDir.Length) };
    }
}
