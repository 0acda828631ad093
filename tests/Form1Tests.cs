/*
 * Drives Form1 by clicking its buttons and checks the PDFs written beside the executable against
 * example.pdf. Click clears the known outputs, then opens the form and presses the named buttons
 * in order; AssertStamped reopens an output and checks every page. The tests cover the layers and
 * encrypted copy, the plain barcode output, and the case with no example.pdf.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using iTextSharp.text.pdf;
using WindowsFormsApplication1;
using Xunit;

// One class, so that the tests, which share the output folder, don't run in parallel.
public class Form1Tests
{
    static readonly string dir = Path.GetDirectoryName(Application.ExecutablePath);
    static readonly string[] outputs = { "C#-com-test.pdf", "C#-com-test.pdf-encrypted.pdf", "C#-com-barcode.pdf" };

    static void Click(params string[] buttons)
    {
        // Deleting first keeps a file left by an earlier test from passing the checks.
        foreach (string output in outputs)
            File.Delete(Path.Combine(dir, output));
        using (Form1 form = new Form1())
        {
            // Show makes the buttons visible, which PerformClick needs before it raises Click.
            form.Show();
            // Buttons are found by control name and clicked in the given order.
            foreach (string button in buttons)
                ((Button)form.Controls[button]).PerformClick();
        }
    }

    static string Content(PdfReader reader, int page)
    {
        // ASCII text of the page content lets the checks match operators and literal strings.
        return Encoding.ASCII.GetString(reader.GetPageContent(page));
    }

    // Each page keeps its content and carries its own label alone, with the reversed number and
    // its own crop box, and the barcode, both links.
    static PdfReader AssertStamped(string output)
    {
        PdfReader example = new PdfReader(Path.Combine(dir, "example.pdf"));
        PdfReader reader = new PdfReader(Path.Combine(dir, output));
        int n = example.NumberOfPages;
        Assert.Equal(n, reader.NumberOfPages);
        for (int i = 1; i <= n; i++)
        {
            var box = example.GetCropBox(i);
            string content = Content(reader, i);
            Assert.Single(Regex.Matches(content, @"\(Page:"));
            // With three pages, page 1 must read Page:3 and page 3 must read Page:1.
            Assert.Contains("(Page:" + (n - i + 1) + ", Page Box: [" + box.Left + " " + box.Top + " " + box.Width + " " + box.Height + "])", content);
            Assert.Contains("(*0123456789*)", content);
            Assert.Contains("Example page", content);
            Assert.Equal(2, reader.GetPageN(i).GetAsArray(PdfName.Annots).Size);
        }
        return reader;
    }

    [Fact]
    public void TestButtonStampsInsideOverlayerAndEncrypts()
    {
        Click("PDFStamp");
        PdfReader reader = AssertStamped("C#-com-test.pdf");
        string layers = "";
        foreach (PdfObject ocg in reader.Catalog.GetAsDict(PdfName.Ocproperties).GetAsArray(PdfName.Ocgs).ArrayList)
            layers += ((PdfDictionary)PdfReader.GetPdfObject(ocg)).GetAsString(PdfName.Name) + ";";
        Assert.Equal("PDFManWatermark_Overlayer;PDFManWatermark_Underlayer;", layers);
        // [^E]* stops at any EMC, so the captured tag belongs to a BDC still open where the label
        // is drawn.
        string tag = Regex.Match(Content(reader, 1), @"/OC /(\w+) BDC\s+[^E]*\(Page:").Groups[1].Value;
        PdfDictionary properties = reader.GetPageN(1).GetAsDict(PdfName.Resources).GetAsDict(PdfName.Properties);
        Assert.Equal("PDFManWatermark_Overlayer", properties.GetAsDict(new PdfName(tag)).GetAsString(PdfName.Name).ToString());

        string encrypted = Path.Combine(dir, "C#-com-test.pdf-encrypted.pdf");
        Assert.True(new PdfReader(encrypted).IsEncrypted());
        // Full permissions with 123 show that it opens the file as owner.
        PdfReader owner = new PdfReader(encrypted, Encoding.ASCII.GetBytes("123"));
        Assert.True(owner.IsOpenedWithFullPermissions);
        // 0xF3C covers permission bits 3 to 6 and 9 to 12, so all of them must be granted.
        Assert.Equal(0xF3C, owner.Permissions & 0xF3C);
    }

    [Fact]
    public void BarcodeButtonStampsWithoutLayersOrEncryption()
    {
        Click("button1");
        PdfReader reader = AssertStamped("C#-com-barcode.pdf");
        Assert.Null(reader.Catalog.Get(PdfName.Ocproperties));
        Assert.DoesNotContain("BDC", Content(reader, 1));
        Assert.False(reader.IsEncrypted());
    }

    [Fact]
    public void MissingExampleWritesNothing()
    {
        string example = Path.Combine(dir, "example.pdf");
        File.Move(example, example + ".away");
        try
        {
            Click("PDFStamp", "button1");
        }
        finally
        {
            // Restoring in finally keeps example.pdf for the other tests even when the clicks
            // throw.
            File.Move(example + ".away", example);
        }
        foreach (string output in outputs)
            Assert.False(File.Exists(Path.Combine(dir, output)));
    }
}
