/*
 * Checks FileDescriptor against small files that each test writes into its own temporary folder,
 * which Dispose deletes after the test. The tests cover what FromPath reports for a file. They
 * also cover when FromPath's static cache hands back the same descriptor or hashes again, and how
 * WithBase turns the absolute path into one relative to a folder.
 */
using System;
using System.IO;
using Xunit;

namespace ALBELOR.Updater.Tests;

public class FileDescriptorTests : IDisposable
{
    // a fresh folder per test: the descriptor cache is static
    private readonly string dir = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(dir, true);

    /// <summary>
    /// Joins the name parts under the test folder and creates any missing parent folders. It writes
    /// the five-byte text "hello", which is why the tests expect a Length of 5.
    /// </summary>
    private string Write(params string[] names)
    {
        var path = Path.Combine(dir, Path.Combine(names));
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, "hello");
        return path;
    }

    [Fact]
    public void FromPath_DescribesFile()
    {
        var path = Write("a.txt");
        var time = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
        File.SetLastWriteTimeUtc(path, time);

        var file = FileDescriptor.FromPath(path);

        Assert.Equal(path, file.Path);
        Assert.Equal(5, file.Length);
        Assert.Equal(time, file.LastWriteTime);
        // Equal DateTime values can differ in Kind, so this also checks that FromPath reports the
        // time as UTC.
        Assert.Equal(DateTimeKind.Utc, file.LastWriteTime.Kind);
        Assert.Equal("5d41402abc4b2a76b9719d911017c592", file.MD5Hash);
    }

    [Fact]
    public void FromPath_HashesAgainOnlyWhenLengthOrTimeChanged()
    {
        var path = Write("a.txt");
        var file = FileDescriptor.FromPath(path);
        // An unchanged file gives back the cached instance itself, not just an equal one.
        Assert.Same(file, FileDescriptor.FromPath(path));

        File.WriteAllText(path, "hello world");
        Assert.Equal("5eb63bbbe01eeed093cb22bb8f5acdc3", FileDescriptor.FromPath(path).MD5Hash);

        // same length and write time: the cached hash stays
        var time = file.LastWriteTime;
        File.WriteAllText(path, "HELLO WORLD");
        // The variable still holds the first write time, and the new text has the same length as
        // the previous one, so the cache cannot tell this file has changed.
        File.SetLastWriteTimeUtc(path, time);
        Assert.Equal("5eb63bbbe01eeed093cb22bb8f5acdc3", FileDescriptor.FromPath(path).MD5Hash);

        // Clearing the static cache forces a new descriptor and a hash of the current content.
        FileDescriptor.ClearCache();
        var fresh = FileDescriptor.FromPath(path);
        Assert.NotSame(file, fresh);
        Assert.Equal("361fadf1c712e812d198c4cab5712a79", fresh.MD5Hash);
    }

    [Fact]
    public void FromPath_HashesAgainAfterHashingFailed()
    {
        var path = Write("a.txt");
        FileDescriptor.FromPath(path);

        // another writer holds the file: hashing throws while it changes
        using (var writer = new FileStream(path, FileMode.Append, FileAccess.Write, FileShare.None))
        {
            writer.Write(" world"u8);
            writer.Flush();
            // The writer opened the file with FileShare.None, so FromPath cannot read it. The
            // check after the using block shows that the failure is not cached.
            Assert.ThrowsAny<IOException>(() => FileDescriptor.FromPath(path));
        }

        Assert.Equal("5eb63bbbe01eeed093cb22bb8f5acdc3", FileDescriptor.FromPath(path).MD5Hash);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void WithBase_MakesPathRelative(bool trailingSeparator)
    {
        var path = Write("base", "sub", "a.txt");
        var file = FileDescriptor.FromPath(path);
        // Both forms of the base folder, with and without a trailing separator, must give the same
        // relative path.
        var baseDir = Path.Combine(dir, "base") + (trailingSeparator ? Path.DirectorySeparatorChar : "");

        var relative = file.WithBase(baseDir);

        Assert.Equal(Path.Combine("sub", "a.txt"), relative.Path);
        Assert.Equal(file.MD5Hash, relative.MD5Hash);
        // WithBase returns a new descriptor and leaves the original's path unchanged.
        Assert.Equal(path, file.Path);
    }

    [Fact]
    public void WithBase_ThrowsForPathOutsideBase()
    {
        // a sibling folder whose name starts with the base's name is outside it too
        var file = FileDescriptor.FromPath(Write("base2", "a.txt"));

        // Assert.Throws passes only for exactly Exception, not a subclass of it.
        Assert.Throws<Exception>(() => file.WithBase(Path.Combine(dir, "base")));
    }
}
