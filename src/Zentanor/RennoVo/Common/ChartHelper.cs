using System.Drawing;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;

namespace Zentanor.RennoVo.Common
{
    public class ChartHelper
    {
        /// <summary>
        /// Sets up the first series, legend and chart area of an existing chart; the chart needs at
        /// least one of each. The title parameter is not used here.
        /// </summary>
        public static void CreateDonutChart(string title, Chart _chart, string[] points, int[] values, Color[] legendColors, Color foreColor)
        {
            _chart.Series[0].ChartType = SeriesChartType.Doughnut;          //Donut chart for grow rate
            _chart.Series[0].Points.DataBindXY(points, values);             //Bind points and values with series
            _chart.Legends[0].Enabled = true;                               //Enable legends
            _chart.Series[0].IsValueShownAsLabel = true;                    //Enable data points on each segments
            // Only the doughnut turns on 3D; the column chart keeps the area's current 3D setting.
            _chart.ChartAreas[0].Area3DStyle.Enable3D = true;
            // DataBindXY replaces the series points, so the loop covers exactly the labels just
            // bound.
            for (var p = 0; p < _chart.Series[0].Points.Count(); p++)
            {
                // legendColors is indexed per bound point, so when given it must hold at least as
                // many colours as points.
                if (legendColors != null) _chart.Series[0].Points[p].Color = legendColors[p];
                _chart.Series[0].Points[p].LabelForeColor = foreColor;
            }
        }
        public static void CreateBarChart(string title, Chart _chart, string[] points, int[] values, Color[] legendColors, Color foreColor)
        {
            _chart.Series[0].ChartType = SeriesChartType.Column;            //Column chart
            _chart.Series[0].Points.DataBindXY(points, values);             //Bind points and values with series
            _chart.Legends[0].Enabled = true;                               //Enable legends
            _chart.Series[0].IsValueShownAsLabel = true;                    //Enable data points on each segments
            for (var p = 0; p < _chart.Series[0].Points.Count(); p++)
            {
                if (legendColors != null) _chart.Series[0].Points[p].Color = legendColors[p];
                _chart.Series[0].Points[p].LabelForeColor = foreColor;
            }
        }
    }
}
