/*
 * Loads the full component repository on each page load and writes four totals into labels. The
 * totals are the application servers, the application instances summed over all servers, the
 * access-enabled services across every instance component, and the destinations across every
 * connector's destination classes. All counting happens in Page_Load, which has no postback check,
 * so the figures are read fresh on every request.
 */
namespace torneTo.controls
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SourceCode.ServiceObjectModel.Server.Repository;
	using System.Data.SqlClient;
	using System.ComponentModel;
	using serverinfo = SourceCode.ServiceObjectModel.Server.Repository.Information;

	/// <summary>
	///		Summary description for Information.
	/// </summary>
	public partial class Information :System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.ImageButton ImageButton1;

		protected System.Web.UI.WebControls.Label lblModules;
		protected System.Web.UI.WebControls.Label lblBackend;
		protected System.Web.UI.WebControls.Label lblAppServer;
		protected System.Web.UI.WebControls.Label lblAppInstances;
		

		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// information
			ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
			
			serverinfo.ServiceObjectModelServerInformation serverInfo = repository.GetComponentRepository(true,null,ServiceObjectModelComponentRepository.LoadAllTypes);

 

			int instanceCount = 0;
			int enabledServiceCount = 0;

			foreach (serverinfo.ApplicationServer server in serverInfo.ApplicationServers) 
			{
 				// Two servers with 3 and 1 instances give 4, which is shown in lblAppInstances.
 				instanceCount += server.Instances.Count;

				foreach (serverinfo.ApplicationInstance instance in server.Instances)
				{
 					foreach (serverinfo.ApplicationComponent component in instance.Components)
					{
						foreach (serverinfo.ApplicationService service in component.Services)
						{
  							// Services with AccessEnabled false are skipped, so lblModules shows
  							// only enabled services.
  							if(service.AccessEnabled) 
								enabledServiceCount += 1;
						}
					}
				}
			}


			int destinationCount = 0; 
			foreach (serverinfo.Connector connector in serverInfo.Connectors)
 			{
 				// A connector whose classes hold 2 and 5 destinations adds 7; a connector with no
 				// classes adds nothing.
 				foreach (serverinfo.Systemclass systemClass in connector.DestinationClasses)
					destinationCount += systemClass.Destinations.Count;
			} 

			// With no servers or connectors every label shows 0, because the loops never run.
			lblAppServer.Text = serverInfo.ApplicationServers.Count.ToString();
			lblAppInstances.Text = instanceCount.ToString();
			lblModules.Text = enabledServiceCount.ToString();
			lblBackend.Text = destinationCount.ToString();
	 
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    

		}
		#endregion
	}
}
