/*
 * Builds a table of every component on every server and instance and puts it in sdiv. Each
 * component gets a bold header row with its icon and name across two columns. Each of its services
 * follows as a row with an empty indent cell, the module icon and ModuleName. The table is rebuilt
 * on every request, postbacks included, from a fresh repository snapshot.
 */
namespace torneTo.Controls {
	using System;
	using System.Web.UI;
	using System.Web.SessionState;
	using SourceCode.ServiceObjectModel;
	using SourceCode.ServiceObjectModel.Server.Repository;
	using SourceCode.ServiceObjectModel.Server.Repository.Information;
	using System.Web;
	using System.Web.Configuration;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
		
	/// <summary>
	/// Page listing all registered components and their modules
	/// </summary>
	public class RunningComponents : System.Web.UI.Page {
		protected System.Web.UI.HtmlControls.HtmlGenericControl sdiv;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected ServiceObjectModelWebAdminControls.CustomPanel Repository;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.Literal cTable;
		
		#region Event Handling
		
		/////////////////////////////////////////
		// Builds a table of all components and their modules
		/////////////////////////////////////////
		protected void Page_Load(object sender, System.EventArgs e) {
    
			Table Table1 = new Table();
			Table1.HorizontalAlign = HorizontalAlign.Center;
			Table1.Width = Unit.Pixel(500);
			Table1.BorderWidth = Unit.Pixel(0);
			Table1.CellSpacing = 0;

			TableCell tc;
			TableRow tr = null;
			
    
			ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
			// Loads all registered types; only ApplicationServers is read here.
			ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true, null, ServiceObjectModelComponentRepository.LoadAllTypes);
		

			// Rows follow the order of the repository collections: server, then instance, then
			// component, then service.
			foreach (ApplicationServer svr in localServerInfo.ApplicationServers) {
				foreach(ApplicationInstance appinstances in svr.Instances)
				{
					foreach (ApplicationComponent ic in appinstances.Components)
					{

					tr = new TableRow();
					tc = new TableCell();
					// Spanning both columns places the component name above the indent and module
					// columns of the rows that follow.
					tc.ColumnSpan = 2;
					Image img = new Image();
					img.ImageUrl = "../icons/component.gif";
					img.ImageAlign =  ImageAlign.AbsMiddle;

					Label label  = new Label();
					label.Font.Name = "Verdana";
					label.Font.Bold = true;
					label.Font.Size = FontUnit.XSmall;

					// The leading space separates the name from the icon in the same cell.
					label.Text = " " + ic.Metadata.GeneratorInformation.Name;

					tc.Controls.Add(img);
					tc.Controls.Add(label);

					tr.Cells.Add(tc);
					Table1.Rows.Add(tr);

					foreach (ApplicationService s in ic.Services)
					{
						tr = new TableRow();
						tc = new TableCell();
						// The fixed-width empty cell indents each module row under its component
						// header.
						tc.Width = Unit.Pixel(25);
						tc.Text = "";

						tr.Cells.Add(tc);

						img = new Image();
						img.ImageUrl = "../icons/module.gif";
						img.ImageAlign =  ImageAlign.AbsMiddle;

						tc = new TableCell();
						label  = new Label();
						label.Font.Name = "Verdana";
						label.Font.Size = FontUnit.XSmall;

						label.Text = " " + s.ModuleName;

						tc.Controls.Add(img);
						tc.Controls.Add(label);

						tr.Cells.Add(tc);
						Table1.Rows.Add(tr);
						}
					}
				}
			}
			// The table is attached only after all rows are built; with no components it is
			// attached with no rows.
			sdiv.Controls.Add(Table1);
		}

		#endregion

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e) {
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {    
		}
		#endregion
	}
}
