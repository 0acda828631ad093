// A stand-in for the PDFStampCom component, which can't be had here: only the members that Form1
// calls, stamping PDFs for real through iTextSharp.LGPLv2.Core.
using System.Collections.Generic;
using System.IO;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace PDFStampCom
{
    public class CPDFStamp
    {
        private class Job
        {
            public PdfReader Reader;
            public PdfStamper Stamper;
            public PdfLayer Layer;
            public int First, Count;
            public bool Embed;
        }

        private Dictionary<int, Job> jobs = new Dictionary<int, Job>();
        private int lastId;

        public int veryOpenEx(string inFile, string outFile)
        {
            return VeryStampLayerOpenEx(inFile, outFile, null, null);
        }

        /// <summary>
        /// Opens inFile for stamping into outFile. With layer names, what is stamped goes into
        /// overLayer. Returns 0 where inFile can't be read.
        /// </summary>
        public int VeryStampLayerOpenEx(string inFile, string outFile, string overLayer, string underLayer)
        {
            Job job = new Job();
            try
            {
                job.Reader = new PdfReader(inFile);
            }
            catch (IOException)
            {
                return 0;
            }
            job.Stamper = new PdfStamper(job.Reader, new FileStream(outFile, FileMode.Create));
            if (overLayer != null)
            {
                job.Layer = new PdfLayer(overLayer, job.Stamper.Writer);
                new PdfLayer(underLayer, job.Stamper.Writer);
            }
            job.First = 1;
            job.Count = job.Reader.NumberOfPages;
            jobs[++lastId] = job;
            return lastId;
        }

        /// <summary>
        /// 206: the page count. 260: the figure s1 ("left", "top", "width" or "height") of page
        /// p1's crop box, its media box where it has none.
        /// </summary>
        public int veryGetFunctionEx(int id, int code, int p1, int p2, string s1, string s2)
        {
            Job job = jobs[id];
            if (code == 206)
                return job.Reader.NumberOfPages;
            if (code == 260)
            {
                Rectangle box = job.Reader.GetCropBox(p1);
                switch (s1)
                {
                    case "left": return (int)box.Left;
                    case "top": return (int)box.Top;
                    case "width": return (int)box.Width;
                    case "height": return (int)box.Height;
                }
            }
            return 0;
        }

        /// <summary>
        /// 131: the texts added next go onto p2 pages from page p1. 241: whether the font of the
        /// next text is embedded (p1 = 1).
        /// </summary>
        public int verySetFunctionEx(int id, int code, int p1, int p2, string s1, string s2)
        {
            Job job = jobs[id];
            if (code == 131)
            {
                job.First = p1;
                job.Count = p2;
            }
            else if (code == 241)
                job.Embed = p1 == 1;
            else
                return 0;
            return 1;
        }

        /// <summary>
        /// Draws text on each page of the range, at position 1 to 9 of a 3 x 3 grid of the crop box
        /// read from the top left. color is 0x00BBGGRR. The font names "Code-39-20" and
        /// "Free 3 of 9" draw the text as a Code 39 barcode. A url makes the text a link.
        /// </summary>
        public int veryAddTextEx(int id, int position, string text, int color, int option1, int option2, int option3,
            int option4, int option5, int option6, int option7, string fontName, int fontSize, int option8, string url, int option9)
        {
            Job job = jobs[id];
            BaseColor fill = new BaseColor(color & 0xFF, (color >> 8) & 0xFF, (color >> 16) & 0xFF);
            BaseFont font = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.WINANSI, job.Embed);
            float descent = font.GetFontDescriptor(BaseFont.DESCENT, fontSize);
            Barcode39 barcode = null;
            float width, height;
            if (fontName == "Code-39-20" || fontName == "Free 3 of 9")
            {
                barcode = new Barcode39();
                barcode.Code = text;
                barcode.Font = font;
                barcode.Size = fontSize;
                barcode.BarHeight = fontName == "Code-39-20" ? 20 : fontSize;
                width = barcode.BarcodeSize.Width;
                height = barcode.BarcodeSize.Height;
            }
            else
            {
                width = font.GetWidthPoint(text, fontSize);
                height = font.GetFontDescriptor(BaseFont.ASCENT, fontSize) - descent;
            }

            for (int page = job.First; page < job.First + job.Count; page++)
            {
                Rectangle box = job.Reader.GetCropBox(page);
                float x = box.Left + (position - 1) % 3 * (box.Width - width) / 2;
                float y = box.Top - height - (position - 1) / 3 * (box.Height - height) / 2;
                PdfContentByte canvas = job.Stamper.GetOverContent(page);
                if (job.Layer != null)
                    canvas.BeginLayer(job.Layer);
                if (barcode != null)
                {
                    canvas.SaveState();
                    canvas.ConcatCtm(1, 0, 0, 1, x, y);
                    barcode.PlaceBarcode(canvas, fill, fill);
                    canvas.RestoreState();
                }
                else
                {
                    canvas.BeginText();
                    canvas.SetFontAndSize(font, fontSize);
                    canvas.SetColorFill(fill);
                    canvas.SetTextMatrix(x, y - descent);
                    canvas.ShowText(text);
                    canvas.EndText();
                }
                if (job.Layer != null)
                    canvas.EndLayer();
                if (!string.IsNullOrEmpty(url))
                    job.Stamper.AddAnnotation(PdfAnnotation.CreateLink(job.Stamper.Writer,
                        new Rectangle(x, y, x + width, y + height), PdfAnnotation.HighlightInvert, new PdfAction(url)), page);
            }
            return 1;
        }

        /// <summary>
        /// Writes the output file with all that was stamped.
        /// </summary>
        public void veryCloseEx(int id)
        {
            jobs[id].Stamper.Close();
            jobs[id].Reader.Close();
            jobs.Remove(id);
        }

        /// <summary>
        /// Writes an encrypted copy of inFile; keyLength 2 gives 128-bit keys, else 40-bit.
        /// </summary>
        public void VeryStampEncryptPDFEx(string inFile, string outFile, string userPassword, string ownerPassword, int keyLength, int permissions)
        {
            PdfReader reader = new PdfReader(inFile);
            using (FileStream output = new FileStream(outFile, FileMode.Create))
                PdfEncryptor.Encrypt(reader, output, keyLength == 2, userPassword, ownerPassword, permissions);
            reader.Close();
        }
    }
}
