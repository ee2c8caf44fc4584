/*
 * Declares the controls of a module details page in the global namespace. Page_Load, the lookup
 * helpers and the click handler do no work, so every control keeps whatever the markup gives it.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SourceCode.ServiceObjectModel.Server.Repository;
using serverinfo = SourceCode.ServiceObjectModel.Server.Repository.Information;


	public partial class controls_ModuleDetails : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.Label lblName;
		protected System.Web.UI.WebControls.TextBox tbDescription;
		protected System.Web.UI.WebControls.Label lblSystem;
		protected System.Web.UI.WebControls.Label lblCodebase;
		protected System.Web.UI.WebControls.DropDownList ddDestinations;
		protected System.Web.UI.WebControls.Panel panelChooseSystem;
		protected System.Web.UI.WebControls.ImageButton ImageButton3;
		protected System.Web.UI.WebControls.LinkButton lbSave;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected ServiceObjectModelWebAdminControls.CustomPanel TreeDetails;
		protected System.Web.UI.WebControls.ImageButton ibServiceStatus;
		

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
		/// <summary>
		/// Nothing here calls showDetails, so no control is filled on first load or on postback.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
		}


		/// <summary>
		/// Always returns null whatever the guid and module name, so any caller must treat the
		/// result as not found.
		/// </summary>
		private serverinfo.Module getModuleByComponentGUIDandModuleName(
			serverinfo.ServiceObjectModelServerInformation localServerInfo,
			string guid,
			string modulename)
		{
			return null;
		}

		/// <summary>
		/// Always returns null for any id.
		/// </summary>
		private serverinfo.Destination getDestinationByID(
			serverinfo.ServiceObjectModelServerInformation localServerInfo,
			int id)
		{
			return null;
		}
		

		/// <summary>
		/// Has an empty body, so calling it changes no control.
		/// </summary>
		private void showDetails(
			serverinfo.ServiceObjectModelServerInformation localServerInfo, 
			string guid,
			string module)
		{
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

		

		/// <summary>
		/// Empty handler: a click posts back and the page renders unchanged.
		/// </summary>
		protected void LinkButton1_Click(object sender, System.EventArgs e)
		{}
	}
