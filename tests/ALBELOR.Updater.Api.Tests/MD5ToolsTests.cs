/*
 * Checks that MD5Tools gives the same lowercase hex string for a file and for its bytes, and
 * returns null instead of throwing when the file does not exist.
 */
using System.IO;
using System.Text;
using Xunit;

namespace ALBELOR.Updater.Tests;

public class MD5ToolsTests
{
    [Fact]
    public void GetMD5Hash_OfFileAndOfBytes_IsLowercaseHex()
    {
        var dir = Directory.CreateTempSubdirectory().FullName;
        var path = Path.Combine(dir, "a.txt");
        File.WriteAllText(path, "hello");

        Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5Tools.GetMD5Hash(path));
        Assert.Equal("5d41402abc4b2a76b9719d911017c592", MD5Tools.GetMD5Hash(Encoding.UTF8.GetBytes("hello")));
        Assert.Null(MD5Tools.GetMD5Hash(Path.Combine(dir, "missing.txt")));
        Directory.Delete(dir, true);
    }
}
