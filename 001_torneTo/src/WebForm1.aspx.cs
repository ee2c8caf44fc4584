/*
 * Admin page that keeps signed-in state in Session["UserAuthenticated"] and shows either the login
 * table or the main content table. CheckUser authenticates the typed name and password through
 * ServiceObjectModelComponentRepository and stores "Administrator" in the session on success. Once
 * signed in, a user can stop all services, which turns off access on every instance of every
 * application server in the repository, or sign out, which clears the session entry.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SourceCode.ServiceObjectModel.Core;
using SourceCode.ServiceObjectModel.Server.Repository;
using SourceCode.ServiceObjectModel.Server;

namespace torneTo
{
	/// <summary>
	/// Summary description for WebForm1.
	/// </summary>
	public class WebForm1 : System.Web.UI.Page ,System.Web.SessionState.IRequiresSessionState
	{
		protected System.Web.UI.HtmlControls.HtmlInputHidden UserAuthenticated;
		protected System.Web.UI.WebControls.Label lbUsername;
		protected System.Web.UI.WebControls.TextBox tbUsername;
		protected System.Web.UI.WebControls.Label lbPassword;
		protected System.Web.UI.WebControls.TextBox tbPassword;
		protected System.Web.UI.WebControls.LinkButton btnLogin;
		protected System.Web.UI.WebControls.ImageButton imgLogin;
		protected System.Web.UI.WebControls.Label lblError;
		protected System.Web.UI.WebControls.Label lbErrorMessage;
		protected ServiceObjectModelWebAdminControls.CustomPanel Login;
		protected System.Web.UI.HtmlControls.HtmlTable tblLoginPanel;
		protected System.Web.UI.WebControls.Image Image4;
		protected System.Web.UI.WebControls.LinkButton lbStopAll;
		protected System.Web.UI.WebControls.Image Image6;
		protected System.Web.UI.WebControls.LinkButton lbExit;
		protected ServiceObjectModelWebAdminControls.CustomPanel Application;
		protected ServiceObjectModelWebAdminControls.CustomPanel Information;
		protected ServiceObjectModelWebAdminControls.CustomPanel Performance;
		protected System.Web.UI.HtmlControls.HtmlTable tblMainContent;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected System.Web.UI.WebControls.TreeView tvAssemblies;
		protected ServiceObjectModelWebAdminControls.CustomPanel Tasks;
		protected ServiceObjectModelWebAdminControls.CustomPanel Repository;
		protected System.Web.UI.WebControls.LinkButton LinkButton1;
		protected System.Web.UI.WebControls.Image Image2;
		protected System.Web.UI.WebControls.LinkButton LinkButton2;
		protected System.Web.UI.WebControls.Image Image3;
		protected System.Web.UI.WebControls.LinkButton LinkButton3;
		protected System.Web.UI.WebControls.Image Image5;
		protected System.Web.UI.WebControls.LinkButton Linkbutton5;
		protected ServiceObjectModelWebAdminControls.CustomPanel TreeDetails;
		protected System.Web.UI.WebControls.Label Label1;
		protected System.Web.UI.WebControls.Label Label2;
		protected System.Web.UI.WebControls.TextBox TextBox1;
		protected System.Web.UI.WebControls.Label Label3;
		protected System.Web.UI.WebControls.ImageButton ImageButton1;
		protected System.Web.UI.WebControls.ImageButton Imagebutton2;
		protected System.Web.UI.WebControls.ImageButton ImageButton3;
		protected System.Web.UI.WebControls.ImageButton ImageButton4;

		protected System.Web.UI.WebControls.Panel Panel1;
	
		/// <summary>
		/// Runs before any click handler on a postback, so the handlers below set the panel
		/// visibility again after changing the session.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//This will initialise the LinkButton with the Java Script
			lbStopAll.Attributes["onclick"] = "return confirm('Do you really want to stop ALL services immediately?');"; 

			string authenticatedUser = Session["UserAuthenticated"] as string;
			// The hidden field only mirrors the session for the page; the server-side checks read
			// Session directly.
			UserAuthenticated.Value = (authenticatedUser == null) ? "" : authenticatedUser;
				
			tblLoginPanel.Visible = (UserAuthenticated.Value=="");
			tblMainContent.Visible = (UserAuthenticated.Value!=""); 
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
		
		protected void lbStopAll_Click(object sender, System.EventArgs e){

			// This action is refused unless the session holds a signed-in value, even if the
			// button is reached without the login screen.
			if (Session["UserAuthenticated"] == null)
				return;

			ServiceObjectModelComponentRepository CompRepo = new ServiceObjectModelComponentRepository();
			
			SourceCode.ServiceObjectModel.Server.Repository.Information.ServiceObjectModelServerInformation serverInfo = CompRepo.GetComponentRepository(true, null, RepositoryLoadTypes.All);
			
			foreach(SourceCode.ServiceObjectModel.Server.Repository.Information.ApplicationServer app in serverInfo.ApplicationServers)
				foreach(SourceCode.ServiceObjectModel.Server.Repository.Information.ApplicationInstance instance in app.Instances)
					CompRepo.ChangeAccess(instance, false);
		}


		protected void lbExit_Click(object sender, System.EventArgs e)
		{
			// The visibility is set here directly because Page_Load has already run with the
			// signed-in state.
			Session.Remove("UserAuthenticated");
			UserAuthenticated.Value="";
			tblLoginPanel.Visible = true;
			tblMainContent.Visible = false;
		}
		protected void LinkButton1_Click(object sender, System.EventArgs e)
		{
			CheckUser();
		}
		/// <summary>
		/// Called by both LinkButton1 and ImageButton1. A false result shows lblError, and an
		/// exception shows its message in Label3 instead.
		/// </summary>
		private void CheckUser()
		{
			ServiceObjectModelComponentRepository CompRepo = new ServiceObjectModelComponentRepository();

			try
			{
				if (CompRepo.Authenticate(tbUsername.Text,tbPassword.Text))
				{
					// The session value is a fixed role string, not the entered user name.
					Session["UserAuthenticated"]="Administrator";
					UserAuthenticated.Value="Administrator";
					tblLoginPanel.Visible = false;
					tblMainContent.Visible =true;
					lblError.Visible = false;
				}
				else
				{
					lblError.Visible = true;					
				}
			}
			catch(Exception ex)
			{
				Label3.Text = ex.Message;
				Label3.Visible = true;
			}
		}

		protected void ImageButton1_Click(object sender, System.Web.UI.ImageClickEventArgs e)
		{
			CheckUser();
		}
	}
}
