/*
 * Serves a JPEG chart of available memory over the last two minutes. Each request reads one
 * sample from the "Memory\Available MBytes" performance counter and adds it to an ArrayList kept
 * in the application Cache under "Memory". It then drops points older than two minutes, copies the
 * rest into a DataTable and hands that to TimePlotter, whose image bytes become the whole
 * response. The query string "reset=true" discards the stored history first.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace torneTo
{
	/// <summary>
	/// Summary description for MemoryImage.
	/// </summary>
	public class MemoryImage : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
	{
		TimePlotter ExamplePlot = new TimePlotter();
		static object MemoryLock = new object();
		/// <summary>
		/// One timestamped sample; here "percentage" holds megabytes, not a percent.
		/// </summary>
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
		
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// True unless the query string has reset exactly equal to "true".
			bool externalcall = (Request.QueryString["reset"]==null || Request.QueryString["reset"]!="true");
			if(!externalcall) 
			{
				Cache.Remove("Memory");
			}
			
			if(Cache["Memory"]==null) Cache["Memory"]=new ArrayList();
			DateTime now = DateTime.Now;
			ArrayList memorylist = (ArrayList)Cache["Memory"];
			// Requests share the cached list, so each change and read of it holds this lock.
			lock(MemoryLock)
			{
				// A lone point more than 10 seconds old means the chart was idle, so a new empty list
				// is used. It replaces the cached list only when stored back at the end.
				if(memorylist.Count==1 && ((MeasurePoint)memorylist[0]).time<DateTime.Now.AddSeconds(-10))
				{
					memorylist = new ArrayList();
				}
				int i = 0;
				// Indexes are collected first because removing items inside the foreach would
				// invalidate the enumerator.
				ArrayList postDelete = new ArrayList();
				foreach(MeasurePoint p in memorylist)
				{
					if(p.time<now.AddMinutes(-2)) 
					{
						postDelete.Add(i);
					}
					i++;
				}
				// Removing the highest index first keeps the lower collected indexes pointing at the
				// same items. For example, with stale indexes 0 and 1, removing 1 and then 0 works,
				// but removing 0 first would shift the item at 1 down.
				postDelete.Reverse();
				foreach(int k in postDelete)
				{
					memorylist.RemoveAt(k);
				}
			}
			PerformanceCounter memory = new PerformanceCounter();
			memory.CategoryName = "Memory";
			memory.CounterName = "Available MBytes";
			// Two samples taken one second apart are passed to CounterSample.Calculate. This
			// blocks the request for that second.
			MeasurePoint q;
			try
			{
				CounterSample sample1=memory.NextSample();
				System.Threading.Thread.Sleep(1000);
				float percentage = CounterSample.Calculate(sample1,memory.NextSample());
				q = new MeasurePoint(DateTime.Now,percentage);
			}
			finally
			{
				memory.Close();
			}
			lock(MemoryLock)
			{
				memorylist.Add(q);
				Cache["Memory"]=memorylist;

				DataSet DSample = new DataSet();

				DataTable tExample = new DataTable("example_table");
				tExample.Columns.Add("time",typeof(DateTime));
				tExample.Columns.Add("value",typeof(Double));
			
				for(int k=0; k<memorylist.Count; k++)
				{
					// Sample-Line -> for Time-Plotting
					DataRow rExample = tExample.NewRow();

					rExample["time"] = ((MeasurePoint)memorylist[k]).time;
					rExample["value"] = ((MeasurePoint)memorylist[k]).percentage;
				
					tExample.Rows.Add(rExample);
				}

				DSample.Tables.Add(tExample);

				// Set Options for TimePlot
				DataView dvExample = DSample.Tables[0].DefaultView;
				double mini = 0;
				double maxi = 0;
				// The scan starts from 0, so maxi is never negative and the lower bound stays 0.
				foreach (MeasurePoint v in memorylist)
				{
					if(v.percentage>maxi) 
						{
						maxi = v.percentage;
					}
				}
				ExamplePlot.percentage=false;
				ExamplePlot.PlotTitle="";
				ExamplePlot.ImageAlt="";
				ExamplePlot.DataSource = dvExample;
				ExamplePlot.TimeColumnName = "time";
				ExamplePlot.ValueColumnName = "value";
				ExamplePlot.PlotPaddingLeft=15;
				ExamplePlot.ImageHeight=180;
				ExamplePlot.ImageWidth=250;
				ExamplePlot._minvalue=mini;
				// Adds one twenty-fifth (4%) of headroom, e.g. maxi 2000 gives 2080. If every value is
				// 0, _maxvalue stays 0 and TimePlotter scans the rows for its range instead.
				ExamplePlot._maxvalue=maxi+maxi/25;
				ExamplePlot._suffix="MB";
			}
						
			//Now generate the image...
			this.Page.Response.Clear();
			Response.ClearContent();
			Response.ContentType="image/jpeg";
			Response.BinaryWrite(ExamplePlot.generatePlotImage().ToArray());		
			// Ends the response so nothing after the image bytes is rendered.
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
			
		}
		#endregion
	}
}
