/*
 * Shows a chart page whose image comes from either CPUImage.aspx or MemoryImage.aspx. Each load
 * clears both cached sample lists so the image pages start a fresh history, and the drop-down
 * switches which image page all three controls point to.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

namespace torneTo.monitoring
{
	/// <summary>
	/// Summary description for CPU.
	/// </summary>
	public class CPU : System.Web.UI.Page ,System.Web.SessionState.IRequiresSessionState
	{
		protected System.Web.UI.WebControls.Literal imgsrc1;
		protected System.Web.UI.WebControls.Literal imgsrc2;
		protected System.Web.UI.WebControls.DropDownList ddSelect;
		protected System.Web.UI.HtmlControls.HtmlImage realpicture;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
	
		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Cache is application-wide in ASP.NET, so this clears the stored history for every
			// viewer, not just this session; the image request that follows starts with an empty
			// list.
			Cache.Remove("CPU");
			Cache.Remove("Memory");
			// Sources are set only on the first GET; on postback they keep their view state or are
			// reset by the drop-down handler.
			if(!IsPostBack)
			{
				realpicture.Src="CPUImage.aspx";
				imgsrc1.Text="CPUImage.aspx";
				imgsrc2.Text="CPUImage.aspx";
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
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			
		}
		#endregion

		protected void ddSelect_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Convert.ToInt16 throws FormatException on a non-numeric value; any number other than
			// 0 or 1 leaves the current sources unchanged.
			switch(Convert.ToInt16(ddSelect.SelectedValue))
			{
				case 0: realpicture.Src="CPUImage.aspx"; imgsrc1.Text="CPUImage.aspx"; imgsrc2.Text="CPUImage.aspx"; break;
				case 1: realpicture.Src="MemoryImage.aspx"; imgsrc1.Text="MemoryImage.aspx"; imgsrc2.Text="MemoryImage.aspx"; break;
			}
		}
	}
}
