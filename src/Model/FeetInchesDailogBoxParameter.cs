
/*
 * Static properties share one column header, row index, feet-inches text and numeric value across
 * the whole process.
 */
namespace IxsaVo.Model
{
  public  class FeetInchesDailogBoxParameter
    {
        public static string columnHeaderText { get; set; }
        public static int rowIndex { get; set; }
        public static string FeetInchesText { get; set; }
        /// <summary>
        /// Only this assembly can set the numeric value.
        /// </summary>
        public static double FeetInches { get; internal set; }
    
        }
}
