using UnityEngine;
using System;
using Ionic.Zlib;

public class AssetStream : MonoBehaviour
{
    public static void GetZipFileOffsetLength(string zipFilePath, string fileName, out Int64 offset, out Int64 length)
    {
        length = 0L;
        offset = 0L;
        
    }
}
