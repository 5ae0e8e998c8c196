// Part of the backend stand-in: the printed documents, as PDF pages of text lines.
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace Server
{
    static class Pdf
    {
        public static Reply Make(string title, IEnumerable<string> lines)
        {
            var document = new PdfDocument();
            document.Info.Title = title;
            var font = new XFont("DejaVu Sans", 10);
            XGraphics graphics = null;
            double y = 0, bottom = 0;
            void NewPage()
            {
                var page = document.AddPage();
                graphics = XGraphics.FromPdfPage(page);
                y = 40;
                bottom = page.Height.Point - 40;
            }
            NewPage();
            graphics.DrawString(title, new XFont("DejaVu Sans", 14, XFontStyle.Bold), XBrushes.Black, 40, y);
            y += 28;
            foreach (var line in lines)
            {
                if (y > bottom)
                    NewPage();
                graphics.DrawString(line, font, XBrushes.Black, 40, y);
                y += 16;
            }
            var stream = new MemoryStream();
            document.Save(stream);
            return Reply.Bytes(stream.ToArray(), "application/pdf");
        }
    }
}
