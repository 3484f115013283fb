/*
 * Read-only stream that joins several files into one sequence of bytes. The files come from an
 * explicit list or from a base path: an existing path opens that single file; otherwise every file
 * in its folder whose name starts with the path's name without extension is opened, sorted by
 * name. Read drains the files in order. Position is the sum of the files' positions, and Length is
 * a cached sum of their lengths. Seek, SetLength, Flush, Write and setting Position throw. Delete
 * uses the same name matching.
 */
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 支持读取同名开头的不连续的文件流
/// </summary>
public class MultiFileStream : Stream, IDisposable
{
    FileStream[] fileStreams;

    /// <summary>
    /// Cached total length; 0 means not computed yet, so an empty set of files is summed again on
    /// every call.
    /// </summary>
    long _length = 0;

    public MultiFileStream(string[] paths, FileMode mode)
    {
        fileStreams = new FileStream[paths.Length];
        for (int i = 0; i < paths.Length; i++)
        {
            fileStreams[i] = File.Open(paths[i], mode);
        }
    }

    public MultiFileStream(string path, FileMode mode)
    {
        path = PathExtensions.Normalize(path);
        if (File.Exists(path))
        {
            fileStreams = new FileStream[] { File.Open(path, mode) };
        }
        else
        {
            // Matching is a plain prefix test, so for a missing "data/foo.bin" the files foo_1 and
            // foobar both match.
            string filename = Path.GetFileNameWithoutExtension(path);
            DirectoryInfo direct = new FileInfo(path).Directory;
            FileInfo[] arrayFile = direct.GetFiles();
            var li = new List<string>();
            foreach (FileInfo file in arrayFile)
            {
                if (file.Name.StartsWith(filename))
                {
                    li.Add(file.FullName);
                }
            }
            // Names are sorted as strings, so "foo_10" comes before "foo_2".
            li.Sort();
            fileStreams = new FileStream[li.Count];
            for (int i = 0; i < li.Count; i++)
            {
                fileStreams[i] = File.Open(li[i], mode);
            }
        }
    }

    public static MultiFileStream Open(string path, FileMode mode)
    {
        return new MultiFileStream(path, mode);
    }

    public static void Delete(string path)
    {
        path = PathExtensions.Normalize(path);
        if (File.Exists(path))
        {
            // Resets the attributes to Normal first, so a read-only file can still be deleted.
            File.SetAttributes(path, FileAttributes.Normal);
            File.Delete(path);
        }
        else
        {
            string filename = Path.GetFileNameWithoutExtension(path);
            DirectoryInfo direct = new FileInfo(path).Directory;
            FileInfo[] arrayFile = direct.GetFiles();
            foreach (FileInfo file in arrayFile)
            {
                if (file.Name.StartsWith(filename))
                {
                    File.SetAttributes(file.FullName, FileAttributes.Normal);
                    file.Delete();
                }
            }
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotImplementedException();
    }

    public override void SetLength(long value)
    {
        throw new NotImplementedException();
    }

    public override void Flush()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Fills the buffer across file borders. Example: with files of 100 and 50 bytes and a count of
    /// 120 from the start, the first file gives 100, which leaves offset+100 and count 20; the
    /// second gives 20, for 120 in total. Files already at their end are skipped.
    /// </summary>
    public override int Read(byte[] buffer, int offset, int count)
    {
        int readCount = 0;
        for (int i = 0; i < fileStreams.Length; i++)
        {
            FileStream fs = fileStreams[i];
            int leftLen = (int)(fs.Length - fs.Position);
            if (leftLen == 0)
            {
                continue;
            }
            int readLen = fs.Read(buffer, offset, count);
            readCount += readLen;
            // Moves to the next file only when this one was read to its end and the request is
            // still not filled; otherwise the loop stops.
            if (leftLen < count && readLen == leftLen)
            {
                offset += readLen;
                count -= readLen;
            }
            else
            {
                break;
            }
        }
        return readCount;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        throw new NotImplementedException("不支持多文件写入");
    }

    public override bool CanRead
    {
        get
        {
            for (int i = 0; i < fileStreams.Length; i++)
            {
                FileStream fs = fileStreams[i];
                if (!fs.CanRead)
                    return false;
            }
            return true;
        }
    }

    public override bool CanSeek
    {
        get
        {
            for (int i = 0; i < fileStreams.Length; i++)
            {
                FileStream fs = fileStreams[i];
                if (!fs.CanSeek)
                    return false;
            }
            // Returns false in every case, which matches Seek throwing.
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            for (int i = 0; i < fileStreams.Length; i++)
            {
                FileStream fs = fileStreams[i];
                if (!fs.CanWrite)
                    return false;
            }
            return true;
        }
    }

    public override long Length
    {
        get
        {
            if (_length > 0)
            {
                return _length;
            }

            for (int i = 0; i < fileStreams.Length; i++)
            {
                FileStream fs = fileStreams[i];
                _length += fs.Length;
            }
            return _length;
        }
    }

    public override long Position
    {
        get
        {
            long p = 0;
            for (int i = 0; i < fileStreams.Length; i++)
            {
                FileStream fs = fileStreams[i];
                // Files are read strictly in order, so the sum of their positions equals the bytes
                // read so far.
                p += fs.Position;
            }
            return p;
        }
        set
        {
            throw new NotImplementedException("不支持多文件设置Position");
        }
    }

    public override void Close()
    {
        for (int i = 0; i < fileStreams.Length; i++)
        {
            // Each file is closed in its own try, so one failure does not stop the others from
            // closing.
            try
            {
                FileStream fs = fileStreams[i];
                fs.Close();
            }
            catch (Exception err)
            {
                D.LogError(err.StackTrace);
            }
        }
    }

    #region IDisposable 成员

    /// <summary>
    /// Explicit interface implementation; it disposes each file with the same per-file try and
    /// catch as Close.
    /// </summary>
    void IDisposable.Dispose()
    {
        for (int i = 0; i < fileStreams.Length; i++)
        {
            try
            {
                FileStream fs = fileStreams[i];
                fs.Dispose();
            }
            catch (Exception err)
            {
                D.LogError(err.StackTrace);
            }
        }
    }
    #endregion


}
