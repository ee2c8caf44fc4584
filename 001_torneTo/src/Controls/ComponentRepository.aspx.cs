/*
 * Builds a TreeView of the service object server from its component repository on every page load.
 * LoadComponents fetches the repository and adds a root node named after the server.
 * showRepository then hangs two branches off that root: component templates, which insertComponent
 * expands into modules and their methods, and application servers with their instances, components
 * and modules. Template nodes, and the component and module nodes under instances, link to detail
 * pages that open in the iframeDetails frame, so the tree stays visible beside them. Every node is
 * set to expand on click rather than be selected.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using SourceCode.ServiceObjectModel.Server.Repository;
using serverinfo=SourceCode.ServiceObjectModel.Server.Repository.Information;

namespace torneTo.Controls
{
	/// <summary>
	/// Summary description for ComponentRepository.
	/// </summary>
	public partial class ComponentRepository : System.Web.UI.Page
	{
		protected System.Web.UI.WebControls.TreeView tvAssemblies;
		protected System.Web.UI.WebControls.Panel Panel1;
		protected ServiceObjectModelWebAdminControls.CustomPanel Repository;
		

		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Runs on every request, postbacks included, so the tree is rebuilt from the
			// repository each time.
			LoadComponents("localhost");
			// Set after the nodes exist; a depth of 1 expands only the root, so its branches show
			// while deeper levels stay collapsed.
			tvAssemblies.ExpandDepth = 1;
		}

		private void LoadComponents(string server)
		{
			// Any failure while loading or building ends the method, leaving the nodes added
			// before the failure and a node that shows the failure's message.
			try
			{
				ServiceObjectModelComponentRepository repository = new ServiceObjectModelComponentRepository();

				serverinfo.ServiceObjectModelServerInformation serverInfo = repository.GetComponentRepository(
									true,
									null,
									ServiceObjectModelComponentRepository.LoadAllTypes);

				// Clearing first keeps a rebuild from adding a second root beside nodes carried
				// over from an earlier request.
				tvAssemblies.Nodes.Clear();
				TreeNode tinetserver = new TreeNode();
				tinetserver.SelectAction = TreeNodeSelectAction.Expand;
				tinetserver.Text = serverInfo.Name;
				tinetserver.ImageUrl = "../icons/application.gif";

				tvAssemblies.Nodes.Add(tinetserver);

				
				
				
				// add componentconfigurations
				showRepository(tinetserver,serverInfo);
			}
			catch (Exception ex)
			{
				tvAssemblies.Nodes.Add(new TreeNode(ex.Message));
			}
		}

		

		private void showRepository(TreeNode tinetserver,serverinfo.ServiceObjectModelServerInformation serverInfo)
		{
			// A null result leaves the root node alone with no branches.
			if(serverInfo != null)
			{
				TreeNode tinetservercomp = new TreeNode();
				tinetservercomp.Text = "Service Object Repository";
				tinetservercomp.ImageUrl = "../icons/components.gif";
				tinetservercomp.SelectAction = TreeNodeSelectAction.Expand;
			
				tinetserver.ChildNodes.Add(tinetservercomp);
				
				// The repository branch is added even when there are no templates, and in that
				// case it has no children.
				foreach(serverinfo.ComponentTemplate comp in serverInfo.ComponentTemplates)
				{
					insertComponent(tinetservercomp,comp);
				}

				// The Application Server branch appears only when at least one server exists.
				if(serverInfo.ApplicationServers.Count > 0)
				{
					TreeNode tApplication = new TreeNode();
					tApplication.Text = "Application Server";
					tApplication.ImageUrl = "../icons/servers.gif";
					tApplication.SelectAction = TreeNodeSelectAction.Expand;
					tinetserver.ChildNodes.Add(tApplication);

					foreach(serverinfo.ApplicationServer appServer in serverInfo.ApplicationServers)
					{
						TreeNode tservernode = new TreeNode();
						tservernode.Text = appServer.Name;
						tservernode.ImageUrl = "../icons/server.gif";
						tservernode.SelectAction = TreeNodeSelectAction.Expand;
						
						tApplication.ChildNodes.Add(tservernode);
 
						foreach(serverinfo.ApplicationInstance instance in appServer.Instances)
						{
							TreeNode tinstance = new TreeNode();
							tinstance.Text = instance.Name;
							tinstance.ImageUrl = "../icons/application.gif";
							tinstance.SelectAction = TreeNodeSelectAction.Expand;
							tservernode.ChildNodes.Add(tinstance);

							foreach(serverinfo.ApplicationComponent comp in instance.Components)
							{
								TreeNode tcomponent = new TreeNode();
								tcomponent.Text = comp.Metadata.GeneratorInformation.Name;
								tcomponent.ImageUrl = "../icons/component.gif";
								tcomponent.SelectAction = TreeNodeSelectAction.Expand;
								
								// For a component with Id 7 on server S1 in instance A, the link
								// is InstanceComponentDetails.aspx?id=7&server=S1&app=A.
								tcomponent.NavigateUrl = "InstanceComponentDetails.aspx?id=" + comp.Id + "&server=" + appServer.Name + "&app=" + instance.Name;

								tcomponent.Target = "iframeDetails";
								tinstance.ChildNodes.Add(tcomponent);
								
								foreach(SourceCode.ServiceObjectModel.Core.Metadata.ReflectedModule mod in comp.Metadata.ReflectedModules)
								{
									TreeNode tmodule = new TreeNode();
									tmodule.SelectAction = TreeNodeSelectAction.Expand;
									tmodule.Text = mod.GeneratorInformation.Name;
									tmodule.ImageUrl = "../icons/module.gif";
									// Module links repeat the component's query values and add the
									// module name, so the detail page receives id, module, server
									// and app.
									tmodule.NavigateUrl = "InstanceModuleDetails.aspx?id=" + comp.Id + "&module=" + mod.GeneratorInformation.Name + "&server=" + appServer.Name + "&app=" + instance.Name;
									tmodule.Target = "iframeDetails";
									tcomponent.ChildNodes.Add(tmodule);
								}
							}
						}
					}
				}
			}

		}



		/// <summary>
		/// Adds one template node linked to ComponentDetails.aspx by the template Guid, then a
		/// child for each reflected module. Module nodes have no link, so clicking them only
		/// toggles them.
		/// </summary>
		private void insertComponent(
			TreeNode tcomponents,
			serverinfo.ComponentTemplate comp)
		{
			TreeNode tcomp = new TreeNode();
			tcomp.Text = comp.Metadata.GeneratorInformation.Name;
			tcomp.SelectAction = TreeNodeSelectAction.Expand;
			tcomp.ImageUrl = "../icons/component.gif";
			tcomp.NavigateUrl = "ComponentDetails.aspx?id=" + comp.Guid;
			tcomp.Target = "iframeDetails";
			tcomponents.ChildNodes.Add(tcomp);
			foreach(SourceCode.ServiceObjectModel.Core.Metadata.ReflectedModule mod in comp.Metadata.ReflectedModules)
			{
				TreeNode tmodule = new TreeNode();
				tmodule.SelectAction = TreeNodeSelectAction.Expand;
				tmodule.ImageUrl = "../icons/module.gif";
				tmodule.Text = mod.GeneratorInformation.Name;
				tmodule.Target = "iframeDetails";
				tcomp.ChildNodes.Add(tmodule);
			
				// only show methods, if tehere are any...
				bool bnodeShown = (mod.ReflectedFunctions.Count > 0 ||
					(mod.CustomFunctions != null && 
					mod.CustomFunctions.Count > 0));

				// A module with no reflected functions and null or empty custom functions gets no
				// Methods node and stays a leaf.
				if(bnodeShown)
				{
					TreeNode tmethods = new TreeNode();
					tmethods.SelectAction = TreeNodeSelectAction.Expand;
					tmethods.Text = "Methods";
					tmethods.ImageUrl = "../icons/methods.gif";
					tmodule.ChildNodes.Add(tmethods);

					// loop thru functions
					foreach(SourceCode.ServiceObjectModel.Core.Metadata.ReflectedFunction func in mod.ReflectedFunctions)
					{
						// Reflected functions are added before custom ones, and each is labelled
						// by its friendly name.
						TreeNode tmethod = new TreeNode();
						tmethod.SelectAction = TreeNodeSelectAction.Expand;
						tmethod.ImageUrl = "../icons/method.gif";
						tmethod.Text = func.FriendlyName;
						tmethods.ChildNodes.Add(tmethod);
					}

					
					// Checked again because CustomFunctions may be null even when the Methods node
					// exists because of reflected functions alone.
					if(mod.CustomFunctions != null)
					{
						// loop thru functions
						foreach(SourceCode.ServiceObjectModel.Core.Metadata.CustomFunction func in mod.CustomFunctions)
						{
							TreeNode tmethod = new TreeNode();
							tmethod.ImageUrl = "../icons/method.gif";
							tmethod.SelectAction = TreeNodeSelectAction.Expand;
							tmethod.Text = func.FriendlyName;
							tmethods.ChildNodes.Add(tmethod);
						}
					}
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
		}
		#endregion
	}
}
