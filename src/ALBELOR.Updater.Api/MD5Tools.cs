/*
 * Computes MD5 digests of a file or byte array and renders them as lowercase hexadecimal strings,
 * two characters per byte.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace ALBELOR.Updater;

public static class MD5Tools
{
    private static string HashToString (byte[] hash)
    {
        return string.Concat(Array.ConvertAll(hash, b => b.ToString("x2")));
    }

    public static string GetMD5Hash(string path)
    {
        // A missing file yields null rather than an exception, so callers must allow for a null
        // hash.
        if (!File.Exists(path))
            return null;
        
        using var md5 = MD5.Create();
        using var stream = File.OpenRead(path);
        return HashToString(md5.ComputeHash(stream));
    }

    public static string GetMD5Hash(byte[] bytes)
    {
        using var md5 = MD5.Create() ?? throw new Exception("no md5 algorithm created");
        return HashToString(md5.ComputeHash(bytes));
    }
}
