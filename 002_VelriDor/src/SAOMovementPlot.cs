using System;
using System.Collections.Generic;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;

namespace VelriDor
{
	/// <summary>
	/// Builds the line movement chart: values over time, with a date axis below and the value
	/// axis on the left.
	/// </summary>
	public class SAOMovementPlot
	{
		public PlotModel CreatePlotModel(string title, List<DateTime> dates, List<double> values, bool moneyline = false)
		{
			var model = new PlotModel { Title = title };
			model.Axes.Add(new DateTimeAxis { Position = AxisPosition.Bottom, StringFormat = "MM/dd" });
			model.Axes.Add(new LinearAxis { Position = AxisPosition.Left, StringFormat = moneyline ? "+0;-0;0" : "0.#" });

			var series = new LineSeries();
			for (int i = 0; i < dates.Count && i < values.Count; i++)
			{
				series.Points.Add(DateTimeAxis.CreateDataPoint(dates[i], values[i]));
			}
			model.Series.Add(series);
			return model;
		}
	}
}
