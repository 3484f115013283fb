/*
 * Describes one file entry of an MD5 manifest and converts between manifest text and a dictionary
 * keyed by file name. ToString writes the four tab-separated fields that ParseMd5File reads back.
 * ParseOldMd5File reads a comma-separated layout with a different column order. ParseMd5FilePath
 * wraps ParseMd5File for a file on disk.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class FileMd5Info
{
    /// <summary> 文件名 URL格式 </summary>
    public string FileName;
    /// <summary> 文件的MD5 </summary>
    public string Md5;
    /// <summary> 文件大小 </summary>
    public int Size;
    /// <summary> 母包已保存的数据 </summary>
    public long Version;

    public override string ToString() {
        return string.Format("{0}\t{1}\t{2}\t{3}", FileName, Md5, Size, Version);
    }

    /// <summary> 更新文件版本号 </summary>
    public void UpdateVersion() {
        // Stamps the current local time down to the minute as a ten-digit yyMMddHHmm number, so
        // later stamps compare larger within one century.
        Version = System.DateTime.Now.ToString("yyMMddHHmm").ToInt64();
    }

    /// <summary>  解析md5文件
    /// <para/> FileName => FileMd5Info
    /// </summary>
    public static Dictionary<string, FileMd5Info> ParseMd5File(string content) {
        var result = new Dictionary<string, FileMd5Info>();
        if (string.IsNullOrEmpty(content)) return result;
        var csv = content.Split('\n');
        
        foreach (var item in csv) {
            var fields = item.Split('\t');
            // Lines with fewer than three tab fields, blank ones included, are skipped; int.Parse
            // throws on a non-numeric size and aborts the whole parse.
            if (fields.Length < 3) continue;

            var md5Info = new FileMd5Info() {
                FileName = fields[0],
                Md5 = fields[1],
                Size = int.Parse(fields[2]),
            };
            // Version is read only when exactly four fields exist; otherwise it stays 0.
            if (fields.Length == 4) {
                md5Info.Version = fields[3].ToInt64();
            }
            // A repeated file name keeps the entry from its last line.
            result[fields[0]] = md5Info;
        }
        return result;
    }

    /// <summary>  解析md5文件
    /// <para/> FileName => FileMd5Info
    /// </summary>
    public static Dictionary<string, FileMd5Info> ParseMd5FilePath(string md5Path) {
        var result = new Dictionary<string, FileMd5Info>();
        // A missing file yields an empty dictionary rather than an error.
        if (File.Exists(md5Path)) {
            var content = File.ReadAllText(md5Path);
            result = ParseMd5File(content);
        }

        return result;
    }

    /// <summary>  解析md5文件
    /// <para/> FileName => FileMd5Info
    /// </summary>
    public static Dictionary<string, FileMd5Info> ParseOldMd5File(string content) {
        var result = new Dictionary<string, FileMd5Info>();
        if (string.IsNullOrEmpty(content)) return result;
        var csv = content.Split('\n');

        foreach (var item in csv) {
            var fields = item.Split(',');
            // The old format needs exactly four comma fields: name, MD5, an ignored third column,
            // then size; Version stays 0.
            if (fields.Length != 4) continue;

            var md5Info = new FileMd5Info() {
                FileName = fields[0],
                Md5 = fields[1],
                Size = int.Parse(fields[3]),
            };

            result[fields[0]] = md5Info;
        }
        return result;
    }
}
