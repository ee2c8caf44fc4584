/*
 * Shows one registered component, picked by the id, server and app query-string values, and
 * applies edits to it. Each request and each button handler loads a fresh repository snapshot and
 * finds the component by walking servers, then instances, then components. Each change handler
 * then redirects back to a URL, so the next view is a fresh load. The start/stop button's icon,
 * its confirmation text and the action its click takes all come from how many of the component's
 * services have AccessEnabled set.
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
	/// Shows the details of a component registered with an application instance.
	/// </summary>
	public class InstanceComponentDetails : System.Web.UI.Page {
		protected System.Web.UI.WebControls.Label lblCodebase;
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.ImageButton ibRunningComponents;
		protected System.Web.UI.WebControls.TextBox tbDescription;
		protected System.Web.UI.WebControls.Label lblSystem;
		protected System.Web.UI.WebControls.DropDownList ddDestinations;
		protected System.Web.UI.WebControls.Panel panelChooseSystem;
		protected System.Web.UI.WebControls.ImageButton ImageButton3;
		protected System.Web.UI.WebControls.LinkButton lbSave;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected System.Web.UI.WebControls.ImageButton ImageButton4;
		protected System.Web.UI.WebControls.LinkButton lbDelete;
		protected ServiceObjectModelWebAdminControls.CustomPanel TreeDetails;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		#region Event Handling
		
		/////////////////////////////////////////
		// Sets the confirmations and loads the details of the component
		/////////////////////////////////////////
		protected void Page_Load(object sender, System.EventArgs e) {

			// When the user cancels the browser confirm, the script returns false and the postback
			// does not happen, so the matching click handler never runs.
			lbDelete.Attributes["onclick"] = "return confirm('Do you really want to delete this item?');";
			lbSave.Attributes["onclick"] = "return confirm('Do you really want to change the settings?');";
			
			// All three query-string keys must be present; if any is missing, nothing is loaded
			// and the labels keep their markup defaults.
			if (Request.QueryString["id"] != null && Request.QueryString["server"] != null && Request.QueryString["app"] != null) {
				string id = Request.QueryString["id"].ToString();
				string server = Request.QueryString["server"].ToString();
				string appname = Request.QueryString["app"].ToString();

				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
				// The full snapshot is loaded because showDetails needs both the application
				// servers and the connectors' destinations.
				ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true, null, ServiceObjectModelComponentRepository.LoadAllTypes);
			
				showDetails(localServerInfo, Convert.ToInt32(id), server, appname);
			}
		}

		/////////////////////////////////////////
		// Checks the amount of stated modules on RUNNING
		/////////////////////////////////////////
		private int CheckRunningComponents(ApplicationComponent c)
		{
			// Counts services whose AccessEnabled is true; null Services gives 0, and for 3
			// services with 2 enabled it gives 2.
			int running = 0;

			if (c.Services != null)
			{
				foreach( ApplicationService s in c.Services )
				{
					if (s.AccessEnabled)
						running++;
				}
			}
			return running;
		}

		/////////////////////////////////////////
		// Loads the application component
		/////////////////////////////////////////
		private ApplicationComponent getComponent(ServiceObjectModelServerInformation localServerInfo, int componentId, string server, string appname) {
			// Matches server name, instance name and component Id in that order, with exact string
			// comparison, and returns the first hit, or null when nothing matches.
			foreach (ApplicationServer svr in localServerInfo.ApplicationServers) { 			
				if (svr.Name == server) {		 
					foreach (ApplicationInstance inst in svr.Instances) { 			
						if (inst.Name == appname) {		 
							foreach (ApplicationComponent c in inst.Components) {			
								if (c.Id == componentId) {
									return c;			
								}
							}
						}
					}
				}
			}		
			return null;
		}
	
		/////////////////////////////////////////
		// Finds a destination with an id
		/////////////////////////////////////////
		private Destination getDestinationByID(ServiceObjectModelServerInformation localServerInfo, int id){
			// Searches the destinations of every connector's destination classes and returns the
			// first whose SqlId equals id, or null.
			foreach(Connector c in localServerInfo.Connectors){
				foreach(Systemclass s in c.DestinationClasses){
					foreach(Destination d in s.Destinations){
						if(d.SqlId ==id){
							return d;
						}
					}
				}
			}
			return null;
		}
		
		/////////////////////////////////////////
		// Loads the component that is currently being edited
		/////////////////////////////////////////
		private void showDetails(ServiceObjectModelServerInformation localServerInfo, int componentId, string server, string appname) { 
		
			ApplicationComponent appcomponent = getComponent(localServerInfo, componentId, server,appname);
			// A stale link names no registered component: the frame shows the empty page, as after a
			// delete, and no click handler runs.
			if (appcomponent == null)
				Response.Redirect("Empty.aspx");
			int allRunning = CheckRunningComponents(appcomponent);
			// 0 running shows the run icon and offers to start; some running shows the partial
			// icon but offers to stop; all running shows the stop icon. With 3 services and 1
			// running, 1 < 3 selects the partial case; when Services is null the button is left
			// unchanged.
			if (appcomponent.Services != null) { 
				if (allRunning == 0)
				{
					this.ibRunningComponents.ImageUrl = "../icons/component_run.gif"; 
					this.ibRunningComponents.Attributes["onclick"] = "return confirm('Do you really want to start all modules?');";
				}
				else if (allRunning < appcomponent.Services.Count)
				{
					this.ibRunningComponents.ImageUrl = "../icons/component_notall.gif"; 
					this.ibRunningComponents.Attributes["onclick"] = "return confirm('Do you really want to stop all modules?');";
				}
				else
				{
					this.ibRunningComponents.ImageUrl = "../icons/component_stop.gif"; 
					this.ibRunningComponents.Attributes["onclick"] =  "return confirm('Do you really want to stop all modules?');";
				}
			}

			// Set on every request, postbacks included, unlike the fields below.
			lblName.Text = appcomponent.Metadata.GeneratorInformation.Name;
		
			// Filled only on the first load, so on a postback the user's edited description and
			// chosen destination are kept for lbSave_Click to read.
			if (!IsPostBack) { 
				tbDescription.Text = appcomponent.Description;
				Destination dest = getDestinationByID(localServerInfo, appcomponent.DestinationId);
				// A destination id that no connector holds leaves the label empty and nothing
				// pre-selected.
				if (dest != null)
					lblSystem.Text = dest.Name;

				// Only load the destionations when the drop-down-list is empty
				if(ddDestinations.Items.Count == 0){
					foreach(Connector c in localServerInfo.Connectors){
						foreach(Systemclass s in c.DestinationClasses){
							foreach(Destination d in s.Destinations){
								// Items show as "class->destination" and carry the destination
								// SqlId as their value, which lbSave_Click converts back to an
								// int.
								string name = s.Name+"->"+d.Name;
								ListItem item = new ListItem(name, d.SqlId.ToString());
								// Pre-selects the component's current destination by comparing
								// SqlId.
								if(dest != null && dest.SqlId == d.SqlId){
									item.Selected = true;
								}
								ddDestinations.Items.Add(item);
							}
						}
					}
				}
			}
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
			this.ibRunningComponents.Click += new System.Web.UI.ImageClickEventHandler(this.ibRunningComponents_Click);
		}
		#endregion

		/////////////////////////////////////////
		// Saving the description and destination
		/////////////////////////////////////////
		protected void lbSave_Click(object sender, System.EventArgs e) {
			if (Request.QueryString["id"] != null && Request.QueryString["server"] != null && Request.QueryString["app"] != null) {
				string id = Request.QueryString["id"].ToString();
				string server = Request.QueryString["server"].ToString();
				string appname = Request.QueryString["app"].ToString();
				
				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
				ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true, null, ServiceObjectModelComponentRepository.LoadAllTypes);
			
				ApplicationComponent c = getComponent(localServerInfo, Convert.ToInt32(id), server, appname);			
				// The selected value is the destination SqlId written into the list by
				// showDetails.
				int newDestID = Convert.ToInt32(ddDestinations.SelectedValue);
				
				// Only fields that differ from the stored component are written, and both can
				// change in one save.
				if(c.DestinationId != newDestID){
					repository.ChangeDestination(c, newDestID);
				}
				if(c.Description != tbDescription.Text){
					repository.ChangeDescription(c, tbDescription.Text);
				}
				// Redirecting to the same URL turns the postback into a fresh request, so
				// Page_Load runs with IsPostBack false and shows the stored values.
				Response.Redirect(Request.Url.ToString());
			}
		}
		
		/////////////////////////////////////////
		// Change the status of all loaded items
		/////////////////////////////////////////
		private void ibRunningComponents_Click(object sender, System.Web.UI.ImageClickEventArgs e) {
			if (Request.QueryString["id"] != null && Request.QueryString["server"] != null && Request.QueryString["app"] != null) {
				string id = Request.QueryString["id"].ToString();
				string server = Request.QueryString["server"].ToString();
				string appname = Request.QueryString["app"].ToString();

				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
				ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true, null, ServiceObjectModelComponentRepository.LoadAllTypes);
								
				ApplicationComponent c = getComponent(localServerInfo, Convert.ToInt32(id), server, appname);

				// Recounts from the freshly loaded snapshot, so the action follows the current
				// state, not the icon that was rendered.
				int allRunning = CheckRunningComponents(c);
				if (c.Services != null)
				{	
					// None running enables every service; partly or fully running disables every
					// service. ChangeAccess is called once per service.
					if (allRunning == 0){
						foreach (ApplicationService service in c.Services)
							repository.ChangeAccess( service, true);
					} 
					else if(allRunning < c.Services.Count){
						foreach (ApplicationService service in c.Services)
							repository.ChangeAccess( service, false);
					}
					else {
						foreach (ApplicationService service in c.Services)
							repository.ChangeAccess( service, false);
					}
				}

				// Reload the page
				Response.Redirect(Request.Url.ToString());
			}
		}

		/////////////////////////////////////////
		// Stop (Remove) the current module 
		/////////////////////////////////////////

		protected void lbDelete_Click(object sender, System.EventArgs e) {
			if (Request.QueryString["id"] != null && Request.QueryString["server"] != null && Request.QueryString["app"] != null) {
				string id = Request.QueryString["id"].ToString();
				string server = Request.QueryString["server"].ToString();
				string appname = Request.QueryString["app"].ToString();

				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
				ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true, null, ServiceObjectModelComponentRepository.LoadAllTypes);
				
				// Load Component
				ApplicationComponent c = getComponent(localServerInfo, Convert.ToInt32(id), server, appname);

				// Component
				Component comp = new Component();
				// The repository is given a new instance named after appname that holds only a
				// component carrying this component's generator Guid, not the loaded component
				// itself.
				comp.Guid = c.Metadata.GeneratorInformation.Guid.ToString();

				// ApplicationInstance
				ApplicationInstance appinstance = new ApplicationInstance();
				appinstance.Name = appname;
				appinstance.Components.Add(comp);

				// Delete Application Instance 
				repository.UnregisterAppInstance(server, appinstance, "");
				// The component is no longer registered, so the page leaves this URL instead of
				// reloading it.
				Response.Redirect("Empty.aspx");
			}
		}
	}
}
