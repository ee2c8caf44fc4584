/*
 * Shows which application servers and instances use the component template whose Guid is given in
 * the id query value. showDetails rebuilds the tree each time: one root, a node for each server
 * that uses the template, and an instance node beneath it, each added at most once by matching
 * node text. A use is any application component whose CodebaseId equals the template's SqlId. The
 * root's label and icon are set after the scan, from whether any server was added.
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

	public class ComponentDetails : System.Web.UI.Page
	{
		/// <summary>
		/// TreeView tvAssemblies
		/// </summary>
		protected System.Web.UI.WebControls.TreeView tvAssemblies;
		/// <summary>
		/// Panel Panel2
		/// </summary>
		protected System.Web.UI.WebControls.Panel Panel2;
		/// <summary>
		/// CustomPanel Repository
		/// </summary>
		protected ServiceObjectModelWebAdminControls.CustomPanel Repository;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			if(Request.QueryString["id"] != null)
			{
				string id = Request.QueryString["id"].ToString();
			
				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();
			
				ServiceObjectModelServerInformation localServerInfo = repository.GetComponentRepository(true,null, SourceCode.ServiceObjectModel.Server.Repository.ServiceObjectModelComponentRepository.LoadAllTypes);

				showDetails(localServerInfo, id);
			}
		}

		/// <summary>
		/// Returns the first template whose Guid equals the given text exactly, or null when none
		/// matches.
		/// </summary>
		private ComponentTemplate getComponentByGUID(ServiceObjectModelServerInformation localServerInfo, string guid)
		{
			foreach(ComponentTemplate component in localServerInfo.ComponentTemplates)
			{
				if(component.Guid == guid)
				{
					return component;
				}
			}
			return null;
		}

		/// <summary>
		/// Returns early if the server node already has a child with this name, so an instance with
		/// several matching components appears only once.
		/// </summary>
		private void addApplicationInstance(TreeNode appserver, ApplicationInstance instance)
		{
			foreach(TreeNode node in appserver.ChildNodes)
			{
				if(node.Text == instance.Name)
				{
					// application instance is already added
					return;
				}
			}

			TreeNode myapp = new TreeNode();
			myapp.Text = instance.Name;
			myapp.SelectAction = TreeNodeSelectAction.Expand;
			myapp.ImageUrl = "../icons/application.gif";
			appserver.ChildNodes.Add(myapp);
			myapp.Expanded = true;					
		}

		/// <summary>
		/// Reuses an existing server node under the root, which showDetails must already have
		/// placed in Nodes[0], and creates the node only when it is missing. The instance is then
		/// added below it.
		/// </summary>
		private void addApplicationServerInstance(ApplicationServer server, ApplicationInstance instance)
		{			

			foreach(TreeNode node in tvAssemblies.Nodes[0].ChildNodes)
			{
				if(node.Text == server.Name)
				{
					addApplicationInstance(node, instance);
					return;
				}
			}

			TreeNode myserver = new TreeNode();
			myserver.Text = server.Name;
			myserver.SelectAction = TreeNodeSelectAction.Expand;
			myserver.ImageUrl = "../icons/server.gif";
			tvAssemblies.Nodes[0].ChildNodes.Add(myserver);
			myserver.Expanded = true;
			addApplicationInstance(myserver, instance);
		}

		private void showDetails(ServiceObjectModelServerInformation localServerInfo, string guid)
		{			
			ComponentTemplate component = getComponentByGUID(localServerInfo, guid);
			// Clearing first drops nodes kept from an earlier request, so Nodes[0] is always the
			// new root.
			tvAssemblies.Nodes.Clear();

			TreeNode no = new TreeNode();
			no.Text = "No dependencies";
			no.SelectAction = TreeNodeSelectAction.Expand;
			no.ImageUrl = "../icons/cancel.gif";
			tvAssemblies.Nodes.Add(no);

			foreach(ApplicationServer server in localServerInfo.ApplicationServers)
			{
				foreach(ApplicationInstance instance in server.Instances)
				{
					foreach(ApplicationComponent acomponent in instance.Components)
					{
						// A Guid that names no template, such as a stale link, matches no use.
						if(component != null && acomponent.CodebaseId == component.SqlId)
						{
							addApplicationServerInstance(server, instance);
						}
					}
				}
			}

			// The root is relabelled from its child count: with no servers it keeps "No
			// dependencies" and the cancel icon, and with one or more it gets "Used by
			// Applications" and the plus icon.
			tvAssemblies.Nodes[0].Text = tvAssemblies.Nodes[0].ChildNodes.Count == 0 ? "No dependencies" : "Used by Applications";
			tvAssemblies.Nodes[0].ImageUrl = tvAssemblies.Nodes[0].ChildNodes.Count == 0 ? "../icons/cancel.gif" : "../icons/fplus.gif";
			tvAssemblies.Nodes[0].Expanded = true;
			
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
