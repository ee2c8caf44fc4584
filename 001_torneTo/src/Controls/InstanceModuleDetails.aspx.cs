/*
 * Shows one module service of an application instance and lets an administrator save a new target
 * destination and description, or turn the service's access flag on or off. Every request loads
 * the repository again and finds the service by the id, module, server and app query values
 * through getModule. The save and toggle handlers write through the repository and then redirect
 * to the same URL, so the next load is a plain GET that rebuilds the form from the stored values.
 * Destinations are found by SqlId across every connector and system class.
 */
namespace torneTo.Controls
{
	using System;
	using System.ComponentModel;
	using System.Web;
	using System.Web.SessionState;
	using System.Web.UI;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using SourceCode.ServiceObjectModel.Server.Repository;
	using SourceCode.ServiceObjectModel.Server.Repository.Information;

	public class InstanceModuleDetails : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblCodebase;
		protected System.Web.UI.WebControls.Panel Panel2;
		protected System.Web.UI.WebControls.CheckBox cbInheritance;
		protected System.Web.UI.WebControls.ImageButton ImageButton2;
		protected System.Web.UI.WebControls.Panel panelSave;
		protected System.Web.UI.WebControls.Label lblDescription;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.ImageButton ibRunningComponents;
		protected System.Web.UI.WebControls.TextBox tbDescription;
		protected System.Web.UI.WebControls.Label lblSystem;
		protected System.Web.UI.WebControls.DropDownList ddDestinations;
		protected System.Web.UI.WebControls.Panel panelChooseSystem;
		protected System.Web.UI.WebControls.ImageButton ImageButton3;
		protected System.Web.UI.WebControls.LinkButton lbSave;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected ServiceObjectModelWebAdminControls.CustomPanel TreeDetails;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// If the browser's confirm prompt returns false, the save postback is cancelled.
			this.lbSave.Attributes["onclick"] = "return confirm(\'Do you really want to change the settings?\');";

			// Only id and module are tested here, and id must be numeric because Convert.ToInt32
			// parses it below.
			if(Request.QueryString["id"] != null && Request.QueryString["module"] != null)
			{
				string id = Request.QueryString["id"].ToString();
				string module = Request.QueryString["module"].ToString();
				string server = Request.QueryString["server"].ToString();
				string appname = Request.QueryString["app"].ToString();

				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
			
				ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true, null, SourceCode.ServiceObjectModel.Server.Repository.ServiceObjectModelComponentRepository.LoadAllTypes);

				// This also runs on postbacks, before the click handlers, so the start or stop
				// icon always matches the current access state.
				showDetails(localServerInfo, Convert.ToInt32(id), module, server, appname);
			}
		}

		/// <summary>
		/// Walks servers, then instances, then components, then services, and returns the first
		/// service whose server name, instance name, component Id and ModuleName all match. It
		/// returns null when nothing matches. For example, server "S1", app "A", id 3 and module
		/// "M" pick service M of component 3 in instance A on S1.
		/// </summary>
		private ApplicationService getModule(ServiceObjectModelServerInformation localServerInfo, int componentId, string module, string server, string appname)
		{
			foreach(ApplicationServer appserver in localServerInfo.ApplicationServers)
			{
				if(appserver.Name == server)
				{
					foreach(ApplicationInstance instance in appserver.Instances)
					{
						if(instance.Name == appname)
						{
							foreach(ApplicationComponent component in instance.Components)
							{
								if(component.Id == componentId)
								{
									foreach(ApplicationService service in component.Services)
									{
										if(service.ModuleName == module)
										{
											return service;
										}
									}
								}
							}
						}
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Returns the first destination with the given SqlId across all connectors and their
		/// destination classes, or null when none matches.
		/// </summary>
		private Destination getDestinationByID(ServiceObjectModelServerInformation localServerInfo, int id)
		{
			foreach(Connector connector in localServerInfo.Connectors)
			{
				foreach(SourceCode.ServiceObjectModel.Server.Repository.Information.Systemclass syclass in connector.DestinationClasses)
				{
					foreach(Destination destination in syclass.Destinations)
					{
						if(destination.SqlId == id)
						{
							return destination;
						}
					}
				}
			}

			return null;
		}

		private void showDetails(ServiceObjectModelServerInformation localServerInfo, int componentId, string module, string server, string appname)
		{
			// The button shows the action it will perform: a disabled service gets the run icon
			// and start prompt, an enabled one the stop icon and stop prompt.
			ApplicationService service = getModule(localServerInfo, componentId, module, server, appname);
			// A stale link names no service: the frame shows the empty page, and no click handler
			// runs.
			if(service == null)
				Response.Redirect("Empty.aspx");
			if(!service.AccessEnabled)
			{
				ibRunningComponents.ImageUrl = "../icons/component_run.gif";
				
				ibRunningComponents.Attributes["onclick"] = "return confirm('Do you really want to start this module?');";
			}
			else
			{
				ibRunningComponents.ImageUrl = "../icons/component_stop.gif";
				ibRunningComponents.Attributes["onclick"] = "return confirm('Do you really want to stop this module?');";
			}
			
			lblName.Text = service.ModuleName;
			// Fields are filled only on the first load, so an edited description or a chosen
			// destination posted back is not overwritten before the save handler reads it.
			if(!IsPostBack)
			{
				
				Destination currentDestination = getDestinationByID(localServerInfo, service.DestinationId);
			
				tbDescription.Text = service.Description;
				// A destination id that no connector holds leaves the label empty and nothing
				// pre-selected.
				if(currentDestination != null)
					lblSystem.Text = currentDestination.Name;

				// Items are added only while the list is empty, so entries are never added twice.
				if (ddDestinations.Items.Count == 0)
				{
						
				
					foreach(SourceCode.ServiceObjectModel.Server.Repository.Information.Connector connector in localServerInfo.Connectors)
						foreach(SourceCode.ServiceObjectModel.Server.Repository.Information.Systemclass systemclass in connector.DestinationClasses)
						{
							foreach(SourceCode.ServiceObjectModel.Server.Repository.Information.Destination destination in systemclass.Destinations)
							{
								// add the following items
								string thisItem = systemclass.Name + "->" + destination.Name;
								// The text joins class and destination names, so class "X" and
								// destination "Y" give "X->Y". The value is the SqlId as text, so
								// SqlId 7 becomes "7", which the save handler parses back.
								string itemValue = destination.SqlId.ToString();
								ListItem li = new ListItem(thisItem, itemValue);
											
									
								
								// The service's current destination is preselected, so saving
								// without a change keeps it.
								if (currentDestination != null && currentDestination.SqlId == destination.SqlId)
								{
									li.Selected = true;
								}
									
								ddDestinations.Items.Add(li);

							}//end for each destination

						}//end for each systemclass
				}

			}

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
			this.ibRunningComponents.Click += new System.Web.UI.ImageClickEventHandler(this.ibRunningComponents_Click);

		}
		#endregion

		/// <summary>
		/// Reloads the repository, finds the service again, stores the chosen destination and then
		/// the description, and redirects so the page reloads as a GET showing the saved values.
		/// </summary>
		protected void LinkButton1_Click(object sender, System.EventArgs e)
		{
			if(Request.QueryString["id"] != null && Request.QueryString["module"] != null)
			{
				string id = Request.QueryString["id"].ToString();
				string module = Request.QueryString["module"].ToString();
				string server = Request.QueryString["server"].ToString();
				string appname = Request.QueryString["app"].ToString();
				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
				
				ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true, null, SourceCode.ServiceObjectModel.Server.Repository.ServiceObjectModelComponentRepository.LoadAllTypes);
		
				// need to change the destination !!!
				ApplicationService service = getModule(localServerInfo, Convert.ToInt32(id), module, server, appname);
				int newDestinationId = Convert.ToInt32(ddDestinations.SelectedValue);
				repository.ChangeDestination(service, newDestinationId);
				repository.ChangeDescription(service, this.tbDescription.Text);
				Response.Redirect(Request.Url.ToString());
			}
		}

		protected void tbDescription_TextChanged(object sender, System.EventArgs e)
		{
		
		}

		/// <summary>
		/// Inverts the access flag just read from the repository, so each click starts a stopped
		/// module or stops a running one, then redirects to redraw the icon.
		/// </summary>
		private void ibRunningComponents_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			if(Request.QueryString["id"] != null && Request.QueryString["module"] != null)
			{
				string id = Request.QueryString["id"].ToString();
				string module = Request.QueryString["module"].ToString();
				string server = Request.QueryString["server"].ToString();
				string appname = Request.QueryString["app"].ToString();
				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
				
				ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true, null, SourceCode.ServiceObjectModel.Server.Repository.ServiceObjectModelComponentRepository.LoadAllTypes);
		
				ApplicationService service = getModule(localServerInfo, Convert.ToInt32(id), module, server, appname);
				repository.ChangeAccess(service, !service.AccessEnabled);
				Response.Redirect(Request.Url.ToString());
			}
		}
}
}
