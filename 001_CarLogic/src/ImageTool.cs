/*
 * Reads image dimensions from raw bytes. GetImageSize picks a format from the first two bytes,
 * then reads width and height at fixed byte offsets, using Revert to turn big-endian fields into
 * the order BitConverter expects. getJpgSize instead streams a JPEG file marker by marker,
 * collecting the frame size and the density from the header segments. Sizes come back in a Rect
 * whose x and y stay zero.
 */
using UnityEngine;
using System.IO;

// 图片工具
public static class ImageTool
{
    /// <summary>
    /// Each value is matched against the decimal digits of the first two bytes written one after
    /// the other, as produced by GetExtension.
    /// </summary>
    public enum ImageExt
    {
        Jpg = 255216,
        Gif = 7173,
        Png = 13780
    }

    public static Rect GetImageSize(byte[] bytes)
    {
        var rect = new Rect();
        // 获取后缀
        var extenion = GetExtension(bytes);
        // PNG stores width and height as big-endian 32-bit integers at offsets 16 and 20, so each
        // is copied out and reversed before conversion; this relies on a little-endian host, where
        // BitConverter reads the low byte first.
        if (extenion == ImageExt.Png)
        {
            byte[] b = new byte[4];
            System.Buffer.BlockCopy(bytes, 16, b, 0, 4);
            rect.width = (float)System.BitConverter.ToUInt32(Revert(b), 0);
            System.Buffer.BlockCopy(bytes, 20, b, 0, 4);
            rect.height = (float)System.BitConverter.ToUInt32(Revert(b), 0);
        }
        else if (extenion == ImageExt.Jpg)
        {
            byte[] b = new byte[4];
            // Each 16-bit field is copied into the upper half of the four-byte buffer, whose lower
            // half stays zero; after Revert the bytes x, y become y, x, 0, 0, which BitConverter
            // reads as x * 256 + y.
            System.Buffer.BlockCopy(bytes, 163, b, 2, 2);
            rect.height = (float)System.BitConverter.ToUInt32(Revert(b), 0);
            System.Buffer.BlockCopy(bytes, 165, b, 2, 2);
            rect.width = (float)System.BitConverter.ToUInt32(Revert(b), 0);
        }
        else if (extenion == ImageExt.Gif)
        {
            byte[] b = new byte[4];
            // GIF fields are little-endian, so the two bytes go into the low end of the buffer and
            // are read without reversing; the second copy overwrites those same two bytes.
            System.Buffer.BlockCopy(bytes, 6, b, 0, 2);
            rect.width = (float)System.BitConverter.ToUInt32(b, 0);
            System.Buffer.BlockCopy(bytes, 8, b, 0, 2);
            rect.height = (float)System.BitConverter.ToUInt32(b, 0);
        }
        else
        {
            // Any other leading bytes leave the rect at zero size.
            D.LogError("目前只处理了Png和Jpg格式文件获取尺寸");
        }
        return rect;
    }

    /// <summary>
    /// Returns a new array with the byte order reversed; the input is left as it is.
    /// </summary>
    static byte[] Revert(byte[] bytes)
    {
        byte[] result = new byte[bytes.Length];
        for (int i = 0; i < bytes.Length; i++)
        {
            result[i] = bytes[bytes.Length - 1 - i];
        }
        return result;
    }

    /// <summary>
    /// Produces a copy in which each even-indexed byte fills both its own slot and the next, e.g.
    /// 1,2,3,4 becomes 1,1,3,3. The length must be even, since each step writes index i + 1.
    /// </summary>
    static byte[] ChangeTwo(byte[] bytes)
    {
        byte[] result = new byte[bytes.Length];
        for (int i = 0; i < bytes.Length; i += 2)
        {
            if (i % 2 == 0)
            {
                var data = bytes[i];
                result[i] = data;
                result[i + 1] = data;
            }
        }
        return result;
    }

    static ImageExt GetExtension(byte[] bytes)
    {
        // The two bytes are concatenated as decimal text, e.g. 12 and 34 give "1234", and then
        // parsed; a value matching no member still casts to ImageExt and lands in the else branch
        // of GetImageSize.
        string value = string.Empty + bytes[0] + bytes[1];
        return (ImageExt)value.ToInt32();
    }

    /// <summary>
    /// Returns a flag in dpi: 1 once a frame header (192) was read, 2 once a density header (224)
    /// was read, 3 when both were seen, and 0 if the file is missing, is not a JPEG, or neither was
    /// found. Size and densities come back through the out parameters.
    /// </summary>
    public static int getJpgSize(string FileName, out Rect JpgSize, out float Wpx, out float Hpx)
    {
        JpgSize = new Rect { height = 0, width = 0 };
        Wpx = 0;
        Hpx = 0;
        int dpi = 0;
        if (!File.Exists(FileName))
            return dpi;
        FileStream fs = File.OpenRead(FileName);
        int start = fs.ReadByte();
        int second = fs.ReadByte();
        // The file must start with 0xFF 0xD8; otherwise it is treated as not a JPEG.
        if (start != 0xFF || second != 0xD8)
        {
            fs.Close();
            return dpi;
        }
        while (true)
        {
            // Skips ahead to the next 0xFF; reaching end of file stops the scan and returns what
            // has been gathered.
            do
            {
                start = fs.ReadByte();
                if (start < 0)
                {
                    fs.Close();
                    return dpi;
                }
            } while (start != 255);
            // Repeated 0xFF fill bytes are skipped so that second holds the marker code.
            do
            {
                second = fs.ReadByte();
            } while (second == 255);

            long position = fs.Position;
            switch (second)
            {
                case 208:
                case 209:
                case 210:
                case 211:
                case 212:
                case 213:
                case 214:
                case 215:
                case 0:
                case 1:
                    // These markers carry no length field, so position stays just past the marker
                    // and scanning resumes there.
                    break;
                case 192:
                    // The segment length is big-endian and counts its own two bytes. fs.Position
                    // is read before the low byte, so for a length of 17 starting at offset 100
                    // the target becomes 0 + 101 + 17 - 2 = 116, the segment's last byte, where
                    // the next scan for 0xFF begins.
                    position = fs.ReadByte() * 256;
                    position = position + fs.Position + fs.ReadByte() - 2;
                    // One byte is skipped before the height, which precedes the width, each a
                    // 16-bit big-endian value.
                    fs.ReadByte();
                    {
                        JpgSize.height = fs.ReadByte() * 256;
                        JpgSize.height = JpgSize.height + fs.ReadByte();
                        JpgSize.width = fs.ReadByte() * 256;
                        JpgSize.width = JpgSize.width + fs.ReadByte();
                    }
                    if (dpi != 1 && dpi < 3)
                        dpi += 1;
                    break;
                case 224:
                    position = fs.ReadByte() * 256;
                    position = position + fs.Position + fs.ReadByte() - 2;
                    // Skips the five-byte identifier and two-byte version to reach the units byte;
                    // unit 2 means dots per centimetre, which the factor 2.54 turns into dots per
                    // inch.
                    fs.Seek(5, SeekOrigin.Current);
                    fs.Seek(2, SeekOrigin.Current);
                    {
                        int iDpiWay = fs.ReadByte();

                        Wpx = fs.ReadByte() * 256;
                        Wpx = Wpx + fs.ReadByte();
                        if (iDpiWay == 2)
                            Wpx = (float)(Wpx * 2.54);

                        Hpx = fs.ReadByte() * 256;
                        Hpx = Hpx + fs.ReadByte();
                        if (iDpiWay == 2)
                            Hpx = (float)(Hpx * 2.54);
                    }
                    if (dpi != 2 && dpi < 3)
                        dpi += 2;
                    break;
                default:
                    position = fs.ReadByte() * 256;
                    position = position + fs.Position + fs.ReadByte() - 2;
                    break;
            }

            // Stops when the next segment would start at or past the end of the file.
            if (position + 1 >= fs.Length || fs.Position >= fs.Length)
            {
                fs.Close();
                return dpi;
            }
            else
                fs.Position = position;

            // Marker 218 begins the compressed image data, so no further headers are read.
            if (second == 218)
            {
                fs.Close();
                return dpi;
            }
        }
    }
}
