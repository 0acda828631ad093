/*
 * Gives a window with two buttons, and each one stamps every page of example.pdf, read from the
 * executable's folder, through the stamp COM object. Each handler opens a session that returns a
 * numeric handle and reads the page count. For each page it reads the page box, selects that page,
 * and adds a descriptive line and a line in a barcode font. It closes the handle after the loop,
 * and the first handler then writes an encrypted copy.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace WindowsFormsApplication1
{
    public class Form1 : System.Windows.Forms.Form
	{
        private System.Windows.Forms.Button PDFStamp;
        private System.Windows.Forms.Button button1;

		public Form1()
		{

            this.InitializeComponent();

		}

        /// <summary>
        /// These are function codes passed to verySetFunctionEx and veryGetFunctionEx. A setter and
        /// getter for the same property share one value, such as 241 for font embedding.
        /// </summary>
        private int Very_Set_Range = 131;
        private int Very_Set_Opacity = 240;
        private int Very_Get_Opacity = 240;

        private int Very_Get_PdfPageCount = 206;
        private int Very_Get_PageBoxForStamp = 260;

        private int Very_Set_EmbedFont = 241;
        private int Very_Get_EmbedFont = 241;

        private int Very_Set_TransparentColor = 242;

        /// <summary>
        /// This stays null because InitializeComponent never assigns it, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private void PDFStamp_Click(object sender, EventArgs e)
        {
            string pdf_Ori, pdf_New;

            // Both paths are built beside the running executable, so example.pdf must sit in that
            // folder.
            string working_dir = System.IO.Path.GetDirectoryName(Application.ExecutablePath);

            pdf_Ori = working_dir + "\\example.pdf";
            pdf_New = working_dir + "\\C#-com-test.pdf";

            // The component is created through its class: the COM class on Windows, the stand-in
            // in stubs/ elsewhere.
            PDFStampCom.CPDFStamp PDFStampObj = new PDFStampCom.CPDFStamp();

            int lcmdID;

            // A handle above zero means the session opened; zero or a negative value skips all
            // stamping and the encryption step.
            lcmdID = PDFStampObj.VeryStampLayerOpenEx(pdf_Ori, pdf_New, "PDFManWatermark_Overlayer", "PDFManWatermark_Underlayer");
            if (lcmdID > 0)
            {

                int iPdfTotalPage = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PdfPageCount, 0, 0, null, null);
                // Pages run from 1 through the count inclusive; a count of zero leaves the loop
                // empty, but the handle is still closed.
                for (int i = 1; i <= iPdfTotalPage; i++)
                {
                     
                    // Each edge of the page box is fetched by name, with the page index in the
                    // third argument.
                    long page_box_left = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PageBoxForStamp, i, 0, "left", null);
                    long page_box_top = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PageBoxForStamp, i, 0, "top", null);
                    long page_box_width = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PageBoxForStamp, i, 0, "width", null);
                    long page_box_height = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PageBoxForStamp, i, 0, "height", null);

                    // This is set for the current page just before that page's two texts are
                    // added.
                    int iret = PDFStampObj.verySetFunctionEx(lcmdID, Very_Set_Range, i, 1, null, null);

                    // The label counts pages from the end: with 5 pages, i = 1 yields "Page:5" and
                    // i = 5 yields "Page:1".
                    String desText = "Page:" + (iPdfTotalPage - i + 1) + ", Page Box: [" + page_box_left + " " + page_box_top + " " + page_box_width + " " + page_box_height + "]";

                    // Embedding is switched off for the descriptive text and back on for the
                    // barcode text below, in that order on every page.
                    iret = PDFStampObj.verySetFunctionEx(lcmdID, Very_Set_EmbedFont, 0, 0, null, null);
                    iret = PDFStampObj.veryAddTextEx(lcmdID, 2, desText, 0xFF, 0, 0, 0, 0, 0, 0, 300, null, 10, 1, "http://www.stamp-vendor.example", 0);

                    iret = PDFStampObj.verySetFunctionEx(lcmdID, Very_Set_EmbedFont, 1, 0, null, null);
                    // These fixed digits use the named barcode font instead of the null font
                    // passed for the line above.
                    iret = PDFStampObj.veryAddTextEx(lcmdID, 1, "0123456789", 0x00000000, 0, 0, 0, 0, 0, 0, 0, "Code-39-20", 8, 1, "http://www.stamp-vendor.example/", 0);
                }

                PDFStampObj.veryCloseEx(lcmdID);

                // This runs after veryCloseEx and takes pdf_New by path; the copy's name appends a
                // suffix to the full path, giving C#-com-test.pdf-encrypted.pdf.
                PDFStampObj.VeryStampEncryptPDFEx(pdf_New, pdf_New + "-encrypted.pdf", null, "123", 2, 0xF3C);
            }

        }

        /// <summary>
        /// This repeats the stamping flow with a plain open and no layer names, a different output
        /// file and barcode font, and no encryption.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            string pdf_Ori, pdf_New;

            string working_dir = System.IO.Path.GetDirectoryName(Application.ExecutablePath);

            pdf_Ori = working_dir + "\\example.pdf";
            pdf_New = working_dir + "\\C#-com-barcode.pdf";

            PDFStampCom.CPDFStamp PDFStampObj = new PDFStampCom.CPDFStamp();

            int lcmdID;

            lcmdID = PDFStampObj.veryOpenEx(pdf_Ori, pdf_New);
            if (lcmdID > 0)
            {

                int iPdfTotalPage = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PdfPageCount, 0, 0, null, null);
                for (int i = 1; i <= iPdfTotalPage; i++)
                {

                    long page_box_left = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PageBoxForStamp, i, 0, "left", null);
                    long page_box_top = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PageBoxForStamp, i, 0, "top", null);
                    long page_box_width = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PageBoxForStamp, i, 0, "width", null);
                    long page_box_height = PDFStampObj.veryGetFunctionEx(lcmdID, Very_Get_PageBoxForStamp, i, 0, "height", null);

                    int iret = PDFStampObj.verySetFunctionEx(lcmdID, Very_Set_Range, i, 1, null, null);

                    String desText = "Page:" + (iPdfTotalPage - i + 1) + ", Page Box: [" + page_box_left + " " + page_box_top + " " + page_box_width + " " + page_box_height + "]";

                    iret = PDFStampObj.verySetFunctionEx(lcmdID, Very_Set_EmbedFont, 0, 0, null, null);
                    iret = PDFStampObj.veryAddTextEx(lcmdID, 2, desText, 0xFF, 0, 0, 0, 0, 0, 0, 300, null, 10, 1, "http://www.stamp-vendor.example", 0);

                    iret = PDFStampObj.verySetFunctionEx(lcmdID, Very_Set_EmbedFont, 1, 0, null, null);

                    iret = PDFStampObj.veryAddTextEx(lcmdID, 1, "0123456789", 0x00000000, 0, 0, 0, 0, 0, 0, 0, "Free 3 of 9", 8, 1, "http://www.stamp-vendor.example/", 0);
                    
                }

                PDFStampObj.veryCloseEx(lcmdID);
            }

        }


        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
		protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal still runs when disposing is false or components is null.
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.PDFStamp = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PDFStamp
            // 
            this.PDFStamp.Location = new System.Drawing.Point(67, 12);
            this.PDFStamp.Name = "PDFStamp";
            this.PDFStamp.Size = new System.Drawing.Size(152, 55);
            this.PDFStamp.TabIndex = 0;
            this.PDFStamp.Text = "Test PDFStamp SDK";
            this.PDFStamp.UseVisualStyleBackColor = true;
            this.PDFStamp.Click += new System.EventHandler(this.PDFStamp_Click);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(67, 73);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(152, 55);
            this.button1.TabIndex = 1;
            this.button1.Text = "Add Barcode Text by PDFStamp SDK";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(292, 266);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.PDFStamp);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);


        }

        #endregion

    }
}
