/*
 * Reads a stream to its end and returns everything read as one byte array.
 */
namespace NortaVio.DSS.Common.Utils
{
    using System.Linq;
    using System.IO;

    public class IOUtil
    {
        public static byte[] ReadFully(Stream stream)
        {
            byte[] buffer = new byte[2048];
            using (MemoryStream ms = new MemoryStream())
            {
                while (true)
                {
                    int read = stream.Read(buffer, 0, buffer.Length);
                    // Read returns 0 at end of stream, so a short read just loops again; an empty
                    // stream gives an empty array.
                    if (read <= 0)
                        return ms.ToArray();
                    ms.Write(buffer, 0, read);
                }
            }
        }
    }
}
