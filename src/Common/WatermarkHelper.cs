/*
 * Stamps a centred, semi-transparent, light grey text watermark, rotated 45 degrees, beneath the
 * content of each PDF page as iTextSharp finishes it.
 */
using iTextSharp.text.pdf;
using iTextSharp.text;

namespace IxsaVo.Common
{
    class WatermarkHelper : PdfPageEventHelper
    {
        private readonly string _watermarkText;

        public WatermarkHelper(string watermarkText)
        {
            _watermarkText = watermarkText;
        }

        /// <summary>
        /// iTextSharp calls this as each page ends, so once the helper is registered as the
        /// writer's page event, every page gets the watermark.
        /// </summary>
        public override void OnEndPage(PdfWriter writer, Document document)
        {
            AddTextWatermark(writer, _watermarkText);
        }

        private void AddTextWatermark(PdfWriter writer, string watermarkText)
        {
            // DirectContentUnder draws beneath the page content, so text and images stay on top of
            // the watermark.
            PdfContentByte cb = writer.DirectContentUnder;
            BaseFont baseFont = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, BaseFont.EMBEDDED);

            // Opacities of 0.25 keep the 60-point text faint.
            PdfGState gState = new PdfGState
            {
                FillOpacity = 0.25f,
                StrokeOpacity = 0.25f
            };

            cb.SaveState();
            cb.SetGState(gState);
            cb.BeginText();
            cb.SetColorFill(BaseColor.LightGray);
            cb.SetFontAndSize(baseFont, 60);

            float x = writer.PageSize.Width / 2;
            float y = writer.PageSize.Height / 2;
            cb.ShowTextAligned(Element.ALIGN_CENTER, watermarkText, x, y, 45);

            cb.EndText();
            cb.RestoreState();
        }
    }
}
