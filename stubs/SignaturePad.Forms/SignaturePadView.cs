// Stand-in for SignaturePad.Forms (not served by NuGet here): a pad that keeps the strokes drawn on
// it and turns them into a PNG image.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace SignaturePad.Forms
{
    public enum SignatureImageFormat { Png, Jpeg }

    public class SignaturePadView : ContentView
    {
        readonly List<Point[]> strokes = new List<Point[]>();

        /// <summary>
        /// These colours are only stored in this stub; SignaturePad.Forms uses them to draw its
        /// caption, clear text, prompt and signature line.
        /// </summary>
        public Color CaptionTextColor { get; set; }
        public Color ClearTextColor { get; set; }
        public Color PromptTextColor { get; set; }
        public Color SignatureLineColor { get; set; }

        public bool IsBlank => strokes.Count == 0;

        /// <summary>The user draws one stroke through these points.</summary>
        public void AddStroke(IEnumerable<Point> points) => strokes.Add(points.ToArray());

        /// <summary>
        /// The format argument is ignored in this stub and the image is always PNG, unlike
        /// SignaturePad.Forms, which encodes a JPEG when asked for one.
        /// </summary>
        public Task<Stream> GetImageStreamAsync(SignatureImageFormat format, Color strokeColor, Color fillColor, float scale, bool shouldCrop, bool keepAspectRatio)
        {
            if (IsBlank)
                return Task.FromResult<Stream>(null);
            var all = strokes.SelectMany(s => s).ToList();
            double left = shouldCrop ? all.Min(p => p.X) : 0, top = shouldCrop ? all.Min(p => p.Y) : 0;
            int width = (int)Math.Ceiling((all.Max(p => p.X) - left) * scale) + 3;
            int height = (int)Math.Ceiling((all.Max(p => p.Y) - top) * scale) + 3;
            var pixels = new byte[height, width * 3];
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    Put(pixels, x, y, fillColor);
            foreach (var stroke in strokes)
                for (int i = 0; i < stroke.Length; i++)
                {
                    var from = stroke[Math.Max(i - 1, 0)];
                    var to = stroke[i];
                    int steps = (int)Math.Max(1, Math.Ceiling(from.Distance(to) * scale));
                    for (int s = 0; s <= steps; s++)
                    {
                        int x = (int)Math.Round((from.X + (to.X - from.X) * s / steps - left) * scale) + 1;
                        int y = (int)Math.Round((from.Y + (to.Y - from.Y) * s / steps - top) * scale) + 1;
                        for (int dy = 0; dy < 2; dy++)
                            for (int dx = 0; dx < 2; dx++)
                                Put(pixels, x + dx, y + dy, strokeColor);
                    }
                }
            return Task.FromResult<Stream>(new MemoryStream(Png(pixels, width, height)));
        }

        static void Put(byte[,] pixels, int x, int y, Color color)
        {
            if (y >= pixels.GetLength(0) || x * 3 >= pixels.GetLength(1))
                return;
            pixels[y, x * 3] = (byte)(color.R * 255);
            pixels[y, x * 3 + 1] = (byte)(color.G * 255);
            pixels[y, x * 3 + 2] = (byte)(color.B * 255);
        }

        static byte[] Png(byte[,] pixels, int width, int height)
        {
            var raw = new MemoryStream();
            for (int y = 0; y < height; y++)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width * 3; x++)
                    raw.WriteByte(pixels[y, x]);
            }
            var data = raw.ToArray();
            var zlib = new MemoryStream();
            zlib.WriteByte(0x78);
            zlib.WriteByte(0x01);
            using (var deflate = new DeflateStream(zlib, CompressionLevel.Optimal, true))
                deflate.Write(data, 0, data.Length);
            uint a = 1, b = 0;
            foreach (var d in data)
            {
                a = (a + d) % 65521;
                b = (b + a) % 65521;
            }
            WriteInt(zlib, (b << 16) | a);

            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var header = new MemoryStream();
            WriteInt(header, (uint)width);
            WriteInt(header, (uint)height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", zlib.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] body)
        {
            WriteInt(png, (uint)body.Length);
            var typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(body).ToArray();
            png.Write(typed, 0, typed.Length);
            uint crc = 0xFFFFFFFF;
            foreach (var t in typed)
            {
                crc ^= t;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(png, ~crc);
        }

        static void WriteInt(Stream stream, uint value)
        {
            stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }, 0, 4);
        }
    }
}
