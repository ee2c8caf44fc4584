/*
 * Draws time-series charts and serves the CPU chart. TimePlotter reads time and value columns from
 * a DataView. getMinMax fixes the value range and a two-minute time window starting at the first
 * row, and drawPlot paints the background, axes, labels and a red polyline onto a bitmap that
 * generatePlotImage returns as a stream. CPUImage gathers one "% Processor Time" sample per
 * request into a cached list under "CPU", prunes it to two minutes and plots it on a fixed 0–100
 * scale.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

public class TimePlotter
{
	public TimePlotter()
	{

	}

	public  bool percentage;
	public string PlotTitle = "";
	public int ImageHeight = 450;
	public int ImageWidth = 700;
	public string ImageAlt = "TimeDataPlotImage";
	public string _suffix;
	public System.Data.DataView DataSource;
	public string TimeFormatString = "HH:mm";
	/// <summary>
	/// When _maxvalue is positive, _minvalue and _maxvalue replace the scan of the data for the
	/// value range.
	/// </summary>
	public double _minvalue = 0;
	public double _maxvalue = 0;
	public bool PlotLines = true;
	public bool PlotZeroLine = true;
	public int GraphPadding = 25;
	public int GraphShadowDistance = 3;
	public int GraphShadowAlpha = 50;
	/// <summary>
	/// Extra margin above and below the value range as a percent of its span; with 0 the plot range
	/// equals the value range.
	/// </summary>
	public double ValuePaddingPercent = 0;
	public double ValueMinimum = Double.MinValue;
	public double ValueMaximum = Double.MaxValue;
	public int PlotPaddingTop = 10;
	public int PlotPaddingBottom = 40;
	public int PlotPaddingLeft = 50;
	public int PlotPaddingRight = 20;
	public int XAxisMarkerCount = 5;
	public int YAxisMarkerCount = 5;
	/// <summary>
	/// These start at the opposite extremes so the first row compared replaces them; they are
	/// filled by getMinMax and read by drawPlot.
	/// </summary>
	private double MinValue = Double.MaxValue;
	private double MaxValue = Double.MinValue;
	private double MinPlotValue = 0;
	private double MaxPlotValue = 0;
	private DateTime MinTime = DateTime.MaxValue;
	private DateTime MaxTime = DateTime.MinValue;
	/// <summary>
	/// When null, drawPlot assigns a light blue brush here, so later calls reuse it.
	/// </summary>
	public System.Drawing.Brush BackgroundBrush = null;
	public System.Drawing.Brush TitleBrush = System.Drawing.Brushes.White;
	public System.Drawing.Brush GraphBackgroundBrush = System.Drawing.Brushes.White;
	public System.Drawing.Pen AxisPen = System.Drawing.Pens.Black;
	public string TimeColumnName = "";
	public string ValueColumnName = "";
	static object DrawingLock = new object();

	/// <summary>
	/// Must run before drawPlot. It needs at least one row, since Rows[0] sets the window start.
	/// </summary>
	void getMinMax()
	{
		// The pages set fixed bounds here: CPU gives 0 and 100, memory gives 0 and the maximum
		// plus 4%.
		if(_maxvalue>0)
		{
			MinValue=_minvalue;
			MaxValue=_maxvalue;
		}
		else
		{
			foreach (DataRow r in DataSource.Table.Rows)
			{
				if(((Double)r[ValueColumnName]<MinValue))
				{
					MinValue=((Double)r[ValueColumnName]);
				}
				if(((Double)r[ValueColumnName]>MaxValue))
				{
				   MaxValue =((Double)r[ValueColumnName]);
				}
			}
			MinValue=Math.Max(ValueMinimum, MinValue);
			MaxValue=Math.Min(ValueMaximum, MaxValue);
		}
		
		// Erste Zeile beginnt mit Zeit 0
		MinTime = (DateTime) DataSource.Table.Rows[0][TimeColumnName];
		// The x axis always spans exactly two minutes from the oldest row, matching the two-minute
		// pruning in the pages.
		MaxTime = ((DateTime) DataSource.Table.Rows[0][TimeColumnName]).AddMinutes(2);

		double d = MaxValue - MinValue;
		// Example: values 0..100 with ValuePaddingPercent 10 give d 100 and 0..110 once clamped to
		// ValueMinimum and ValueMaximum.
		MinPlotValue = Math.Max(ValueMinimum, MinValue - (d/100*ValuePaddingPercent));
		MaxPlotValue = Math.Min(ValueMaximum, MaxValue + (d/100*ValuePaddingPercent));
	}
	
	protected void Page_Load(object sender, System.EventArgs e)
	{
	}
	
	private void drawPlot(System.Drawing.Graphics g)
	{
		Rectangle back = new Rectangle(0,0,ImageWidth,ImageHeight);
		if(BackgroundBrush==null)
			BackgroundBrush=new SolidBrush(Color.FromArgb(197,210,240));
		g.FillRectangle(BackgroundBrush, back);

		StringFormat SF_Columnheader = new StringFormat();
		SF_Columnheader.Alignment=StringAlignment.Center;
		Font CHeaderFont = new Font("Verdana", 8, FontStyle.Bold);
		g.DrawString(PlotTitle, CHeaderFont, TitleBrush, new RectangleF(0, 0, ImageWidth, 20), SF_Columnheader);
		CHeaderFont.Dispose();
		SF_Columnheader.Dispose();

		// For a 250x180 image with padding 25, the frame is 200x130 at (25,25), and the shadow is
		// the same rectangle offset by 3 and 3 pixels larger.
		Rectangle graphBounds = new Rectangle(GraphPadding, GraphPadding, ImageWidth - 2*GraphPadding, ImageHeight - 2*GraphPadding);
		Rectangle graphShadowBounds = new Rectangle(GraphPadding + GraphShadowDistance, GraphPadding + GraphShadowDistance, ImageWidth - 2*GraphPadding + GraphShadowDistance, ImageHeight - 2*GraphPadding + GraphShadowDistance);

		SolidBrush shadow = new SolidBrush(Color.FromArgb(GraphShadowAlpha, 0, 0, 0));
		g.FillRectangle(shadow, graphShadowBounds);
		shadow.Dispose();
		g.FillRectangle(GraphBackgroundBrush, graphBounds);
		g.DrawRectangle(System.Drawing.Pens.Black, graphBounds);

		// With PlotPaddingLeft 15 and the defaults, the plot area is x 40, y 35, width 165 and
		// height 80, so its bottom is at y 115.
		Rectangle plotArea = new Rectangle(graphBounds.Left + PlotPaddingLeft,
			graphBounds.Top + PlotPaddingTop,
			graphBounds.Width - PlotPaddingLeft - PlotPaddingRight,
			graphBounds.Height - PlotPaddingTop - PlotPaddingBottom);

		g.DrawRectangle(AxisPen, plotArea); 

		// The integer division happens before conversion, so 165/5 gives 33 pixels per tick and
		// the last tick lands at 165.
		double xSpace = plotArea.Width / XAxisMarkerCount;
		// Two minutes is 1,200,000,000 ticks, so 5 markers give labels every 24 seconds; with the
		// "HH:mm" format neighbouring labels can read the same.
		long tSpace = (MaxTime.Ticks-MinTime.Ticks)/ XAxisMarkerCount;


		for(int i=0;i<=XAxisMarkerCount;i++)
		{
			g.DrawLine(AxisPen, plotArea.Left + (int) (i * xSpace), plotArea.Bottom,
				plotArea.Left + (int) (i * xSpace), plotArea.Bottom + 3);

			Font font = new Font("Verdana", 6); 

			DateTime thisTime = MinTime.AddTicks(i*tSpace);
			String timeString = thisTime.ToString(TimeFormatString);
			SizeF size = g.MeasureString(timeString, font);

			g.DrawString(timeString, font, System.Drawing.Brushes.Black,
				plotArea.Left + (int) (i * xSpace) - (int)(size.Width / 2), plotArea.Bottom + font.Height);
			font.Dispose();
			}

			double ySpace = plotArea.Height / YAxisMarkerCount;
			// With 0..100 and 5 markers, vSpace is 20. Marker i counts down from the top, giving
			// labels 100, 80, … 0 followed by the suffix.
			double vSpace = (MaxPlotValue-MinPlotValue) / YAxisMarkerCount;
			for(int i=0;i<=YAxisMarkerCount;i++)
			{
				g.DrawLine(AxisPen, plotArea.Left - 3, plotArea.Top + (int)(i * ySpace),
					plotArea.Right, plotArea.Top + (int)(i * ySpace));
				Font font = new Font("Verdana", 7, FontStyle.Bold); 

				// The value is rounded to two places and then formatted as a whole number.
				String yString = Math.Round(MinPlotValue + ((YAxisMarkerCount-i)*vSpace),2).ToString("0")+_suffix;
				SizeF size = g.MeasureString(yString, font);
				g.DrawString(yString, font, System.Drawing.Brushes.Black, plotArea.Left - (int) size.Width - 4, plotArea.Top + (int)(i * ySpace) - font.Height/2-1);
				font.Dispose();
			}

			// 1,200,000,000 ticks / 165 pixels = 7,272,727 ticks (about 0.73 s) per pixel column.
			long timeScaling = (MaxTime.Ticks-MinTime.Ticks)/ plotArea.Width;
			// For 0..100 over 80 pixels this is 1.25 units per pixel. It is 0 when the range is
			// empty, and then every point sits on the bottom edge.
			double valueScaling = (MaxPlotValue - MinPlotValue)/plotArea.Height;

			int lastx = -1, lasty = -1;

			// The span exceeds the maximum only when MinPlotValue is below zero, so the zero line
			// is drawn only when zero lies inside the range.
			if(PlotZeroLine && MaxPlotValue - MinPlotValue > MaxPlotValue && valueScaling != 0)
			{
				int y = plotArea.Bottom - (int) ((0-MinPlotValue) / valueScaling);
				g.DrawLine(System.Drawing.Pens.Black, plotArea.Left, y, plotArea.Right, y);
			}
			foreach (DataRow r in DataSource.Table.Rows)
			{
				DateTime thist = (DateTime)r[TimeColumnName];
				double thisv = (double)r[ValueColumnName];

				// Rows are plotted in table order, which is the order samples were added.
				int x = plotArea.Left + (int) ((thist.Ticks - MinTime.Ticks) / timeScaling);
				// Only the first row landing in each pixel column is drawn; later rows with the
				// same x are skipped.
				if(lastx != x)
				{
					int y = plotArea.Bottom;
					if(valueScaling != 0)
						y -= (int) ((thisv - MinPlotValue) / valueScaling);

					if(PlotLines)
					{
						// The first point only records the position, since there is nothing yet to
						// connect it to.
						if(lastx != -1)
						{
							g.DrawLine(System.Drawing.Pens.Red, lastx, lasty, x, y);
						}
					}
					else
					{
						g.DrawEllipse(System.Drawing.Pens.Red, x-1, y-1, 2, 2);
					}
					lastx = x;
					lasty = y;
				}
			}
	}
	
	/// <summary>
	/// Generates the MemoryStream of data that contains the raw data of the plot
	/// image
	/// </summary>
	/// <returns></returns>
	public System.IO.MemoryStream generatePlotImage()
	{
		// Under Mono, libgdiplus can't draw text on two threads at once, so charts of concurrent
		// requests are drawn one at a time.
		lock(DrawingLock)
		{
			// This order matters: getMinMax fills the ranges and time window that drawPlot scales by.
			getMinMax();
			Bitmap bmp=new Bitmap(ImageWidth,ImageHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
			Graphics g = System.Drawing.Graphics.FromImage(bmp);
			drawPlot(g);

			//Now generate the image...
			System.IO.MemoryStream ImageStream = new System.IO.MemoryStream();
			// The bitmap is encoded as JPEG, and the stream position is left at the end. Callers use
			// ToArray, which reads the whole buffer regardless of position.
			bmp.Save(ImageStream,System.Drawing.Imaging.ImageFormat.Jpeg);
			g.Dispose();
			bmp.Dispose();
			return ImageStream;
		}
	}
}

namespace torneTo
{
	/// <summary>
	/// Summary description for CPUImage.
	/// </summary>
	public class CPUImage : System.Web.UI.Page
	{
		TimePlotter ExamplePlot = new TimePlotter();
		static object CPULock = new object();
		public class MeasurePoint
		{
			private DateTime _time;
			private double _percentage;
			public DateTime time
			{
				get{return _time;}set{_time=value;}
			}
			public double percentage
			{
				get{return _percentage;}
				set{_percentage=value;}
			}
			public MeasurePoint(DateTime time, double percentage)
			{
				_percentage=percentage;
				_time=time;
			}
		}

		/// <summary>
		/// Hooked to Load in InitializeComponent below. It follows the same cache, prune and plot
		/// steps as MemoryImage but uses the processor counter and a fixed scale.
		/// </summary>
		private void Page_Load(object sender, System.EventArgs e)
		{
			bool externalcall = (Request.QueryString["reset"]==null || Request.QueryString["reset"]!="true");
			//Cpu-Anzeige gestartet
			if(!externalcall) 
			{
				Cache.Remove("CPU");
			}
			
			if(Cache["CPU"]==null) Cache["CPU"]=new ArrayList();
			DateTime now = DateTime.Now;
			ArrayList cpulist = (ArrayList)Cache["CPU"];
			// Requests share the cached list, so each change and read of it holds this lock.
			lock(CPULock)
			{
				// A lone point more than 10 seconds old starts a fresh list, so an idle gap isn't
				// drawn as part of the chart.
				if(cpulist.Count==1 && ((MeasurePoint)cpulist[0]).time<DateTime.Now.AddSeconds(-10))
				{
					cpulist = new ArrayList();
				}
				int i = 0;
				ArrayList postDelete = new ArrayList();
				foreach(MeasurePoint p in cpulist)
				{
					if(p.time<now.AddMinutes(-2)) 
					{
						postDelete.Add(i);
					}
					i++;
				}
				// Stale indexes are removed from the highest down, so earlier indexes still point at
				// the right items.
				postDelete.Reverse();
				foreach(int k in postDelete)
				{
					cpulist.RemoveAt(k);
				}
			}
			PerformanceCounter cpu = new PerformanceCounter();
			cpu.CategoryName = "Processor";
			cpu.CounterName = "% Processor Time";
			// "_Total" is the instance combining all processors, and "." is the local machine.
			cpu.InstanceName = "_Total";
			cpu.MachineName = ".";
			MeasurePoint q;
			try
			{
				CounterSample sample1=cpu.NextSample();
				// "% Processor Time" is worked out from the difference between two samples, so the
				// second sample one second later gives the load over that second.
				System.Threading.Thread.Sleep(1000);
				float percentage = CounterSample.Calculate(sample1,cpu.NextSample());
				q = new MeasurePoint(DateTime.Now,percentage);
			}
			finally
			{
				cpu.Close();
			}
			lock(CPULock)
			{
				cpulist.Add(q);
				Cache["CPU"]=cpulist;

				DataSet DSample = new DataSet();

				DataTable tExample = new DataTable("example_table");
				tExample.Columns.Add("time",typeof(DateTime));
				tExample.Columns.Add("value",typeof(Double));
			
				for(int k=0; k<cpulist.Count; k++)
				{
					// Sample-Line -> for Time-Plotting
					DataRow rExample = tExample.NewRow();

					rExample["time"] = ((MeasurePoint)cpulist[k]).time;
					rExample["value"] = ((MeasurePoint)cpulist[k]).percentage;
				
					tExample.Rows.Add(rExample);
				}

				DSample.Tables.Add(tExample);

				// Set Options for TimePlot
				DataView dvExample = DSample.Tables[0].DefaultView;
				ExamplePlot.PlotTitle="";
				// A fixed 0..100 scale makes getMinMax skip the data scan.
				ExamplePlot._maxvalue = 100;
				ExamplePlot._minvalue = 0;
				ExamplePlot._suffix="%";
				ExamplePlot.ImageAlt="";
				ExamplePlot.DataSource = dvExample;
				ExamplePlot.TimeColumnName = "time";
				ExamplePlot.ValueColumnName = "value";
				ExamplePlot.PlotPaddingLeft=15;
				ExamplePlot.ImageHeight=180;
				ExamplePlot.ImageWidth=250;
				ExamplePlot.percentage=true;
			}
						
			//Now generate the image...
			this.Page.Response.Clear();
			Response.ClearContent();
			Response.ContentType="image/jpeg";
			Response.BinaryWrite(ExamplePlot.generatePlotImage().ToArray());		
			Response.End();
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
